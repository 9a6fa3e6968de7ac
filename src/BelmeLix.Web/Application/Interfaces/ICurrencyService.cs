/*
 * Read-only access to the currency list, which CurrencyService implements explicitly.
 */
using BelmeLix.Application.ViewModels.Currency;

namespace BelmeLix.Application.Interfaces;

public interface ICurrencyService
{
    Task<List<CurrencyViewModel>> GetAll();
}
