/*
 * Names the four states an invoice can be in.
 */
namespace BelmeLix.Application.DTO.Enums;

public enum InvoiceStatus
{
    Created,
    Paid,
    Overdue,
    Canceled
}
