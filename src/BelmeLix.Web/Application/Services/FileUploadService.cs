/*
 * Copies a browser-uploaded file into a byte array, disposing both streams.
 */
using BelmeLix.Application.Interfaces;
using Microsoft.AspNetCore.Components.Forms;

namespace BelmeLix.Application.Services;

public class FileUploadService : IFileUploadService
{
    public async Task<byte[]> HandleFileUploadAsync(IBrowserFile file, long maxFileSize)
    {
        // Reading throws once the file exceeds maxFileSize.
        using var stream = file.OpenReadStream(maxFileSize);
        using var memory = new MemoryStream();
        await stream.CopyToAsync(memory);
        return memory.ToArray();
    }
}
