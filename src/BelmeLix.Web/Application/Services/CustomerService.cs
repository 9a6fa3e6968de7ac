/*
 * Reads and writes customers, each stored as a Customer row that holds a Person with the contact
 * data, directly through the EF Core context. Lists are ordered by last name, then first name.
 * Create stamps CreatedAt and update stamps UpdatedAt with local time.
 */
using AutoMapper;
using BelmeLix.Application.ViewModels.Customer;
using BelmeLix.Domain.Entities;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

public class CustomerService(BelmeLixDbContext context, IMapper mapper)
{
    public async Task<List<CustomerViewModel>> GetCustomersAsync() =>
        mapper.Map<List<CustomerViewModel>>(await context.Customers.Include(c => c.Person)
            .OrderBy(c => c.Person.LastName).ThenBy(c => c.Person.FirstName).ToListAsync());

    public async Task<DetailCustomerViewModel?> GetCustomerById(int id)
    {
        var customer = await context.Customers.Include(c => c.Person).SingleOrDefaultAsync(c => c.Id == id);
        return customer == null ? null : mapper.Map<DetailCustomerViewModel>(customer);
    }

    /// <summary>Saves a new customer and writes its new Id back into the form.</summary>
    public async Task CreateCustomer(CustomerFormViewModel model)
    {
        // The person map ignores Id, so both new rows get their keys from the database on save.
        var customer = new Customer { Person = mapper.Map<Person>(model), CreatedAt = DateTime.Now };
        context.Customers.Add(customer);
        await context.SaveChangesAsync();
        model.Id = customer.Id;
    }

    public async Task UpdateCustomer(CustomerFormViewModel model)
    {
        // SingleAsync throws for an unknown id, unlike the read and delete methods, which return
        // null or do nothing.
        var customer = await context.Customers.Include(c => c.Person).SingleAsync(c => c.Id == model.Id);
        mapper.Map(model, customer.Person);
        customer.UpdatedAt = DateTime.Now;
        await context.SaveChangesAsync();
    }

    /// <summary>Removes the customer with their reservations and reviews.</summary>
    public async Task DeleteCustomer(int id)
    {
        var customer = await context.Customers.Include(c => c.Person).SingleOrDefaultAsync(c => c.Id == id);
        if (customer == null)
            return;
        // Both the Person and the Customer row are marked for removal and deleted in a single
        // save.
        context.Persons.Remove(customer.Person);
        context.Customers.Remove(customer);
        await context.SaveChangesAsync();
    }
}
