/*
 * Loads one reservation's detail view by id; the result may be null.
 */
using BelmeLix.Application.ViewModels;

namespace BelmeLix.Application.Interfaces;

public interface IReservationService
{
    Task<DetailReservationViewModel?> GetById(int id);
}
