/*
 * Lets admins and managers create a room or edit one. Loading fetches currencies, statuses, types
 * and amenities, maps them to list view models, and fills the form model from the stored room or
 * starts it empty. A picked file is read into memory and set on the model as the image under a
 * generated name.
 */
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Domain.Enums;
using BelmeLix.Web.Services;
using BelmeLix.Web.ViewModels.Room;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;

namespace BelmeLix.Web.Components.Pages.Rooms;

[Authorize(Roles = nameof(EmployeeRole.Admin) + ", " + nameof(EmployeeRole.Manager))]
[Route("/spravovat-pokoj/{roomId:int}")]
[Route("/vytvorit-pokoj")]
partial class RoomManagePage : ComponentBase
{
    /// <summary>
    /// Set only by the edit route; null means the create route was used.
    /// </summary>
    [Parameter] public int? roomId { get; set; }
    
    /// <summary>
    /// Inicializační metoda komponenty.
    /// Načítá data podle výchozího režimu.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var currencies = await _currencyService.GetAllAsync();
        
        var statuses = await _roomStatusService.GetAllAsync();

        var types = await _roomTypeService.GetAllAsync();
        
        var amenities = await _amenityService.GetAllAsync();
        
        if (roomId.HasValue)
        {
            var roomToUpdate = await _roomService.GetDetailAsync(roomId.Value);
            
            model = _mapper.Map<RoomInputModel>(roomToUpdate);
        }
        else
        {
            model = new RoomInputModel();
        }
        
        _currencies = _mapper.Map<List<CurrencyList>>(currencies);
        _statuses = _mapper.Map<List<RoomStatusList>>(statuses);
        _types = _mapper.Map<List<RoomTypeList>>(types);
        _amenities = _mapper.Map<List<AmenityList>>(amenities);
    }
    
    /// <summary>
    /// Asynchronně zpracuje vstupní soubor z komponenty pro nahrání souboru.
    /// Načte soubor a uloží jej do modelu.
    /// </summary>
    /// <param name="e">Data události <see cref="InputFileChangeEventArgs"/>.</param>
    private async void ProcessAsyncFile(InputFileChangeEventArgs e)
    {
        if (e.File is null)
            return;

        // Reading is capped at the configured FileProcessing:MaxFileSize bytes; a larger file
        // makes the stream throw instead of returning part of the content.
        var content = await e.File.OpenReadStream(_configuration.GetValue<long>("FileProcessing:MaxFileSize")).ToByteArrayAsync();

        var outputFile = new OutputFileModel(content, e.File.Name);

        // The stored name is a new GUID plus the original extension, so photo.jpg becomes a GUID
        // followed by .jpg; a name without an extension yields only the GUID.
        outputFile.Url = Guid.NewGuid().ToString() + Path.GetExtension(e.File.Name);
        model!.ImageDisabled = outputFile;
    }
}
