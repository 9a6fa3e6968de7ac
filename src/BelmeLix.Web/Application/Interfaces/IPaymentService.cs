using BelmeLix.Application.ViewModels.Payment;

namespace BelmeLix.Application.Interfaces;

/// <summary>What the payment pages ask of the payment service.</summary>
public interface IPaymentService
{
    Task<DetailPaymentViewModel?> GetById(Guid id);
    Task<List<PaymentMethodViewModel>> GetAllPaymentMethods();
    Task<Guid> Create(PaymentFormViewModel payment);
    Task Update(PaymentFormViewModel payment);
}
