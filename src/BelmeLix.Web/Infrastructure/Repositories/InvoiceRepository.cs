/*
 * Persists invoices and reads them back as view models: a lighter InvoiceViewModel for lists, and
 * a DetailInvoiceViewModel that adds customer name, room number and line details for one invoice.
 * Invoices hang off a reservation, and the list queries filter through that navigation, either by
 * reservation or by the reservation's customer. There are two ways to end an invoice:
 * CancelInvoiceAsync keeps the row and marks it Canceled, which CheckIfInvoiceExistsForReservation
 * then ignores, while DeleteInvoiceAsync removes the row. Some methods use _context directly and
 * others get their DbSet and save from GetInstance<...>().
 */
using BelmeLix.Application.DTO.Enums;
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Domain.Common.Interfaces;
using BelmeLix.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Infrastructure.Repositories
{
    public partial class InvoiceRepository : IInvoiceRepository
    {
        public Task<bool> CheckIfInvoiceExistsForReservation(int reservationId)
        {
           
                // A reservation counts as invoiced only through an invoice that is neither
                // Canceled nor flagged IsDeleted; the query task is returned without being
                // awaited here.
                return _context.Invoices.AnyAsync(i => i.ReservationId == reservationId && i.Status != InvoiceStatus.Canceled && i.IsDeleted == false);
        }

        public async Task<Invoice> GetInvoiceEntityByIdAsync(int id)
        {
            // SingleAsync throws when no invoice has this id, so callers get an exception rather
            // than null.
            return await GetInstance<InvoiceRepository>().DbSet().SingleAsync(a => a.Id == id);
        }

        public async Task CreateInvoiceAsync(InvoiceFormViewModel invoice)
        {
           
                // CreatedBy is fixed to "System" and CreatedDate uses local time; Id and the
                // invoice details are not set here.
                var invoiceEntity = new Invoice
                {
                    InvoiceNumber = invoice.InvoiceNumber,
                    InvoiceDate = invoice.InvoiceDate,
                    DueDate = invoice.DueDate,
                    Status = invoice.Status, 
                    CreatedBy = "System", 
                    CreatedDate = DateTime.Now, 
                    Description = invoice.Description,
                    ReservationId = invoice.ReservationId,
                };

                await _context.Invoices.AddAsync(invoiceEntity);
                await _context.SaveChangesAsync();
           
        }

        public async Task CancelInvoiceAsync(int id)
        {
          
            // SingleAsync throws when no invoice has this id.
            var invoice = await GetInstance<IInvoiceRepository>().DbSet().SingleAsync(a => a.Id == id);
                if (invoice != null)
                {
                    // Cancelling keeps the row: Status becomes Canceled and LastModifiedDate and
                    // DeletedOn are stamped with local time, after which
                    // CheckIfInvoiceExistsForReservation stops counting this invoice.
                    invoice.Status = InvoiceStatus.Canceled;
                    invoice.LastModifiedDate = DateTime.Now;
                    invoice.DeletedOn = DateTime.Now;
                    await GetInstance<IDbContext>().SaveChangesAsync();
                }
           
        }

        public async Task<DetailInvoiceViewModel> GetInvoiceByIdAsync(int id)
        {
            var dbset = GetInstance<InvoiceRepository>().DbSet();
            // The customer name is built as first name, " - ", last name, so first name X and last
            // name Y give "X - Y". With no reservation, ReservationId becomes 0 and name and room
            // number become empty strings. With a reservation but no customer or room, the
            // matching field is empty. SingleAsync throws for an unknown id.
            return await dbset.Where(a => a.Id == id).Select(a => new DetailInvoiceViewModel()
            {
                Id = a.Id,
                InvoiceNumber = a.InvoiceNumber,
                InvoiceDate = a.InvoiceDate,
                DueDate = a.DueDate,
                Status = a.Status,
                Description = a.Description,
                ReservationId = a.Reservation != null ? a.Reservation.Id : 0,
                CustomerName = a.Reservation != null ? a.Reservation.Customer != null ? $"{a.Reservation.Customer.Person.FirstName} - {a.Reservation.Customer.Person.LastName}" : "" : "",
                RoomNumber = a.Reservation != null ? a.Reservation.Room != null ? a.Reservation!.Room!.RoomNumber! : "" : "",
                InvoiceDetails = a.InvoiceDetails!.Select(a => new InvoiceDetailViewModel()
                {
                    Id = a.Id,
                    DestinationPrice = a.DestinationPrice,
                    Discount = a.Discount,
                    LinkedDestination = a.LinkedDestination,
                    Tax = a.Tax,
                    TotalPrice = a.TotalPrice
                }).ToList()
            }).SingleAsync();
        }

        public async Task<List<InvoiceViewModel>> GetInvoiceByReservationIdAsync(int reservationId)
        {
            // Matches through the Reservation navigation and applies no Status or IsDeleted
            // filter, so cancelled invoices are included; an unknown reservation gives an empty
            // list.
            return await GetInstance<InvoiceRepository>().DbSet().Where(a => a.Reservation != null && a.Reservation.Id == reservationId)
                .Select(a => new InvoiceViewModel()
                {
                    Id = a.Id,
                    InvoiceNumber = a.InvoiceNumber,
                    InvoiceDate = a.InvoiceDate,
                    DueDate = a.DueDate,
                    Status = a.Status,
                    Description = a.Description,
                    ReservationId = a.Reservation != null ? a.Reservation.Id : 0
                }).ToListAsync();
        }

        public async Task<List<InvoiceViewModel>> GetInvoicesAsync()
        {
           
            // Returns every invoice row, cancelled ones included, with ReservationId 0 where no
            // reservation is linked.
            return await GetInstance<InvoiceRepository>().DbSet().Select(a => new InvoiceViewModel()
            {
                Id = a.Id,
                InvoiceNumber = a.InvoiceNumber,
                InvoiceDate = a.InvoiceDate,
                DueDate = a.DueDate,
                Status = a.Status,
                Description = a.Description,
                ReservationId = a.Reservation != null ? a.Reservation.Id : 0
            }).ToListAsync();
        }

        public async Task<List<InvoiceViewModel>> GetInvoicesByCustomerIdAsync(int customerId)
        {
            // Reaches the customer through Reservation, so invoices without a reservation, or
            // whose reservation has no customer, never match.
            return await GetInstance<InvoiceRepository>().DbSet()
                .Where(a => a.Reservation != null && a.Reservation.Customer != null && a.Reservation.Customer.Id == customerId)
                .Select(a => new InvoiceViewModel()
                {
                    Id = a.Id,
                    InvoiceNumber = a.InvoiceNumber,
                    InvoiceDate = a.InvoiceDate,
                    DueDate = a.DueDate,
                    Status = a.Status,
                    Description = a.Description,
                    ReservationId = a.Reservation != null ? a.Reservation.Id : 0
                }).ToListAsync();
        }

        public async Task UpdateInvoiceAsync(InvoiceFormViewModel invoice)
        {
            // SingleAsync throws if the form's Id matches no invoice; CreatedBy and CreatedDate
            // keep their stored values.
            var invoiceEntity = await GetInstance<InvoiceRepository>().DbSet().SingleAsync(a => a.Id == invoice.Id);
           
            invoiceEntity.InvoiceNumber = invoice.InvoiceNumber;
                invoiceEntity.InvoiceDate = invoice.InvoiceDate;
                invoiceEntity.DueDate = invoice.DueDate;
                invoiceEntity.Status = invoice.Status;
                invoiceEntity.Description = invoice.Description;
                invoiceEntity.LastModifiedDate = DateTime.Now;
            
               // The form's detail list is handed to the invoice-detail repository before the save
               // below, which writes the invoice fields changed above.
               await GetInstance<IInvoiceDetailRepository>().CreateInvoiceDetail(invoice.InvoiceDetails);
            await GetInstance<InvoiceRepository>().SaveChangesAsync();
        }
        public async Task DeleteInvoiceAsync(int id)
        {
            // This lookup uses the synchronous SingleOrDefault, and an unknown id makes the method
            // do nothing; unlike CancelInvoiceAsync, a match is removed from the table.
            var invoiceEntity = GetInstance<InvoiceRepository>().DbSet().SingleOrDefault(a => a.Id == id);
          
            if (invoiceEntity != null)
            {
                GetInstance<InvoiceRepository>().DbSet().Remove(invoiceEntity);
                await GetInstance<InvoiceRepository>().SaveChangesAsync();
            }
        }
    }
}
