/*
 * Lets admins and managers create a room or edit one. Loading fetches currencies, statuses, types
 * and amenities, and fills the form model from the stored room or
 * starts it empty. A picked file is read into memory and set on the model as the image.
 */
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Room;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;

namespace BelmeLix.Web.Components.Pages.Rooms;

[Authorize(Roles = "Admin, Manager")]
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
        var currencies = await _currencyService.GetCurrenciesAsync();
        
        var statuses = await _roomStatusService.GetRoomStatusesAsync();

        var types = await _roomTypeService.GetRoomTypesAsync();
        
        var amenities = await _amenityService.GetAmenitiesAsync();
        
        if (roomId.HasValue)
        {
            var roomToUpdate = await _roomService.GetRoomByIdAsync(roomId.Value);
            
            model = _mapper.Map<RoomFormViewModel>(roomToUpdate);
        }
        else
        {
            model = new RoomFormViewModel();
        }
        
        _currencies = currencies;
        _statuses = statuses;
        _types = types;
        _amenities = amenities;
    }
    
    /// <summary>
    /// Asynchronně zpracuje vstupní soubor z komponenty pro nahrání souboru.
    /// Načte soubor a uloží jej do modelu.
    /// </summary>
    /// <param name="e">Data události <see cref="InputFileChangeEventArgs"/>.</param>
    private async Task ProcessAsyncFile(InputFileChangeEventArgs e)
    {
        if (e.File is null)
            return;

        // Reading is capped at the configured FileProcessing:MaxFileSize bytes; a larger file
        // makes the stream throw, and the page shows an error instead of the picture.
        byte[] content;
        try
        {
            content = await _fileUploadService.HandleFileUploadAsync(e.File, _configuration.GetValue<long>("FileProcessing:MaxFileSize", 5 * 1024 * 1024));
        }
        catch (IOException)
        {
            _fileError = "Soubor je příliš velký.";
            return;
        }

        _fileError = null;
        model!.Image = content;
        StateHasChanged();
    }
}
