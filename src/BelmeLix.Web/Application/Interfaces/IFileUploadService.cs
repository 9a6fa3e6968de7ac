using Microsoft.AspNetCore.Components.Forms;

namespace BelmeLix.Application.Interfaces;

public interface IFileUploadService
{
    /// <summary>Reads an uploaded file of at most maxFileSize bytes into memory.</summary>
    Task<byte[]> HandleFileUploadAsync(IBrowserFile file, long maxFileSize);
}
