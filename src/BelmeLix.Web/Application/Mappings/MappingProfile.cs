/*
 * Configures the AutoMapper maps between domain entities, Identity roles and view models. Lookup
 * entities map both ways with ReverseMap. Read maps flatten navigation properties into names and
 * symbols, guarding each one with a null check so that entities loaded without an Include still
 * map. Write maps from forms ignore Id so that a tracked entity's key is not overwritten, and they
 * skip the image bytes when the form has none, which keeps the stored picture. The customer and
 * guest maps pull the person fields through IncludeMembers, which needs the Person-to-view-model
 * maps declared beside them.
 */
using AutoMapper;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.Amenity;
using BelmeLix.Application.ViewModels.Currency;
using BelmeLix.Application.ViewModels.Customer;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Role;
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Application.ViewModels.Payment;
using BelmeLix.Application.ViewModels.Review;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Domain.Entities;
using Microsoft.AspNetCore.Identity;

namespace BelmeLix.Application.Mappings;

/// <summary>The maps that the services and pages ask for, beside InsuranceCompanyProfile.</summary>
public class MappingProfile : Profile
{
    public MappingProfile()
    {
        // A null byte[] (no picture, no image) stays null, as the pages' no-picture branches expect.
        AllowNullCollections = true;
        // The reverse map ignores Rooms, so saving an amenity form neither replaces nor clears the
        // entity's room collection.
        CreateMap<Amenity, AmenityViewModel>().ReverseMap().ForMember(a => a.Rooms, o => o.Ignore());
        CreateMap<Currency, CurrencyViewModel>().ReverseMap();
        CreateMap<RoomType, RoomTypeViewModel>().ReverseMap();
        CreateMap<RoomStatus, RoomStatusViewModel>().ReverseMap();
        CreateMap<Service, ServiceViewModel>().ReverseMap();
        CreateMap<ReservationStatus, ReservationStatusViewModel>().ReverseMap();
        // One way only: AccountService creates and renames roles through RoleManager instead of
        // mapping back.
        CreateMap<IdentityRole, RoleViewModel>();

        // IncludeMembers copies the Person fields, while Id is mapped explicitly from the customer
        // so that it carries the customer's key and not the person's.
        CreateMap<Customer, CustomerViewModel>()
            .IncludeMembers(c => c.Person).ForMember(v => v.Id, o => o.MapFrom(c => c.Id));
        CreateMap<Customer, DetailCustomerViewModel>()
            .IncludeMembers(c => c.Person).ForMember(v => v.Id, o => o.MapFrom(c => c.Id));
        // The customer list's search reads phone and rodné číslo as text.
        CreateMap<Person, CustomerViewModel>(MemberList.None)
            .ForMember(v => v.Phone, o => o.NullSubstitute(""))
            .ForMember(v => v.PersonalIdentificationNumber, o => o.NullSubstitute(""));
        CreateMap<Person, DetailCustomerViewModel>(MemberList.None);
        // Id is ignored so that an update writes onto the existing Person row without touching its
        // key, and a new Person gets its key from the database.
        CreateMap<CustomerFormViewModel, Person>().ForMember(p => p.Id, o => o.Ignore());
        CreateMap<DetailCustomerViewModel, CustomerFormViewModel>();
        CreateMap<DetailCustomerViewModel, CustomerViewModel>();

        // A missing insurance company becomes 0 in the view model; the form-to-entity map at the
        // next write map turns 0 back into null.
        CreateMap<Employee, DetailEmployeeViewModel>()
            .ForMember(v => v.InsuranceCompanyId, o => o.MapFrom(e => e.InsuranceCompanyId ?? 0))
            .ForMember(v => v.InsuranceCompanyName, o => o.MapFrom(e => e.InsuranceCompany != null ? e.InsuranceCompany.Title : null));
        // Self-map, so one detail view model can be copied onto another instance.
        CreateMap<DetailEmployeeViewModel, DetailEmployeeViewModel>();
        CreateMap<DetailEmployeeViewModel, UpdateEmployeeViewModel>();
        CreateMap<DetailEmployeeViewModel, EmployeeFormViewModel>();
        // MemberList.Source checks that every form field is used, so Password, ConfirmPassword and
        // RoleId are exempted: the password goes to UserManager and the role to RoleManager.
        // ProfilePicture is copied only when the form carries new bytes, so an edit without an
        // upload keeps the stored picture.
        CreateMap<EmployeeFormViewModel, Employee>(MemberList.Source)
            .ForMember(e => e.Id, o => o.Ignore())
            .ForMember(e => e.InsuranceCompanyId, o => o.MapFrom(v => v.InsuranceCompanyId == 0 ? (int?)null : v.InsuranceCompanyId))
            .ForMember(e => e.ProfilePicture, o => o.Condition(v => v.ProfilePicture != null))
            .ForSourceMember(v => v.Password, o => o.DoNotValidate())
            .ForSourceMember(v => v.ConfirmPassword, o => o.DoNotValidate())
            .ForSourceMember(v => v.RoleId, o => o.DoNotValidate());
        // UserName is set from Email, so the two stay equal after a profile edit; the picture is
        // kept unless new bytes arrive.
        CreateMap<UpdateEmployeeViewModel, Employee>(MemberList.Source)
            .ForMember(e => e.Id, o => o.Ignore())
            .ForMember(e => e.UserName, o => o.MapFrom(v => v.Email))
            .ForMember(e => e.ProfilePicture, o => o.Condition(v => v.ProfilePicture != null))
            .ForSourceMember(v => v.RoleId, o => o.DoNotValidate());

        // Each flattened name is null when its navigation was not loaded, instead of throwing.
        CreateMap<Room, RoomViewModel>()
            .ForMember(v => v.RoomTypeName, o => o.MapFrom(r => r.RoomType != null ? r.RoomType.Name : null))
            .ForMember(v => v.RoomStatusName, o => o.MapFrom(r => r.RoomStatus != null ? r.RoomStatus.Name : null))
            .ForMember(v => v.CurrencySymbol, o => o.MapFrom(r => r.Currency != null ? r.Currency.Symbol : null));

        // The amenity ids and names come from one Amenities sequence in the same order, so index i
        // in both lists describes the same amenity.
        CreateMap<Room, DetailRoomViewModel>()
            .ForMember(v => v.RoomTypeName, o => o.MapFrom(r => r.RoomType != null ? r.RoomType.Name : null))
            .ForMember(v => v.RoomStatusName, o => o.MapFrom(r => r.RoomStatus != null ? r.RoomStatus.Name : null))
            .ForMember(v => v.CurrencySymbol, o => o.MapFrom(r => r.Currency != null ? r.Currency.Symbol : null))
            .ForMember(v => v.AmenityIds, o => o.MapFrom(r => r.Amenities.Select(a => a.Id).ToList()))
            .ForMember(v => v.AmenityNames, o => o.MapFrom(r => r.Amenities.Select(a => a.Name).ToList()));
        CreateMap<DetailRoomViewModel, RoomFormViewModel>();
        // AmenityIds is exempt from the source-member check, and the Image condition keeps the
        // stored image when no new file was uploaded.
        CreateMap<RoomFormViewModel, Room>(MemberList.Source)
            .ForMember(r => r.Id, o => o.Ignore())
            .ForMember(r => r.Image, o => o.Condition(v => v.Image != null))
            .ForSourceMember(v => v.AmenityIds, o => o.DoNotValidate());
        // ServiceIds is rebuilt from each detail service row's ServiceId, so the edit form starts
        // with the booked services selected.
        CreateMap<DetailReservationViewModel, ReservationFormViewModel>()
            .ForMember(v => v.ServiceIds, o => o.MapFrom(d => d.Services!.Select(s => s.ServiceId).ToList()));

        // CustomerName joins the person's first and last name with one space.
        CreateMap<Reservation, ReservationViewModel>()
            .ForMember(v => v.CustomerName, o => o.MapFrom(r => r.Customer != null ? r.Customer.Person.FirstName + " " + r.Customer.Person.LastName : null))
            .ForMember(v => v.RoomNumber, o => o.MapFrom(r => r.Room != null ? r.Room.RoomNumber : null))
            .ForMember(v => v.CurrencySymbol, o => o.MapFrom(r => r.Currency != null ? r.Currency.Symbol : null))
            .ForMember(v => v.ReservationStatusName, o => o.MapFrom(r => r.ReservationStatus != null ? r.ReservationStatus.Name : null));
        // IncludeBase reuses the ReservationViewModel member rules; HasInvoice and IsInvoicePaid
        // stay at their defaults unless they are set after mapping.
        CreateMap<Reservation, DetailReservationViewModel>()
            .IncludeBase<Reservation, ReservationViewModel>()
            .ForMember(v => v.CustomerEmail, o => o.MapFrom(r => r.Customer != null ? r.Customer.Person.Email : null))
            .ForMember(v => v.RoomTypeName, o => o.MapFrom(r => r.Room != null && r.Room.RoomType != null ? r.Room.RoomType.Name : null))
            .ForMember(v => v.HasInvoice, o => o.Ignore())
            .ForMember(v => v.IsInvoicePaid, o => o.Ignore());
        CreateMap<Customer, GuestViewModel>().IncludeMembers(c => c.Person).ForMember(v => v.Id, o => o.MapFrom(c => c.Id));
        CreateMap<Person, GuestViewModel>(MemberList.None);
        CreateMap<ReservationService, ReservationServiceViewModel>()
            .ForMember(v => v.ServiceName, o => o.MapFrom(s => s.Service != null ? s.Service.Name : null));

        CreateMap<Review, ReviewViewModel>()
            .ForMember(v => v.CustomerName, o => o.MapFrom(r => r.Customer != null ? r.Customer.Person.FirstName + " " + r.Customer.Person.LastName : null))
            .ForMember(v => v.RoomNumber, o => o.MapFrom(r => r.Room != null ? r.Room.RoomNumber : null));

        CreateMap<DetailInvoiceViewModel, InvoiceFormViewModel>();
        // InvoiceId comes from the first payment item, which matches PaymentService.Create adding
        // one item per payment; with no items it is 0.
        CreateMap<DetailPaymentViewModel, PaymentFormViewModel>()
            .ForMember(f => f.InvoiceId, o => o.MapFrom(p => p.Items.Select(i => i.InvoiceId).FirstOrDefault()));
        // MemberList.Destination checks that every ReviewInputModel member has a source.
        CreateMap<ReviewViewModel, BelmeLix.Web.ViewModels.Review.ReviewInputModel>(MemberList.Destination);
    }
}
