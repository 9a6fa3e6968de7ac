/*
 * Prepares the review form: loads customers and rooms for the selection lists, then fills the
 * model from the stored review when an id is given or leaves it empty.
 */
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Customer;
using BelmeLix.Application.ViewModels.Review;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Web.ViewModels.Review;
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Review;

[Route("/spravovat-recenzi/{reviewId:int}")]
[Route("/vytvorit-recenzi")]
partial class ReviewManagePage : ComponentBase
{
    [Parameter] public int? reviewId { get; set; }

    /// <summary>
    /// Inicializační metoda komponenty.
    /// Načte data pro comboboxy a pro aktuální recenzi (pokud se jedná o režim úpravy).
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        
        var customers = await _customerService.GetCustomersAsync();
        
        var rooms = await _roomService.GetRoomsAsync();
        
        // Created before the awaits below so the form has a model even if it renders while the
        // detail is loading.
        model = new ReviewInputModel();
            
        if (reviewId.HasValue)
        {
            var reviewToUpdate = await _reviewService.GetDetailAsync(reviewId.Value);
            
            model = _mapper.Map<ReviewInputModel>(reviewToUpdate);
        }

        _customers = customers;

        _rooms = rooms;
    }
}
