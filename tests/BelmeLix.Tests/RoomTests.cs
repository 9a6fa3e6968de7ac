/*
 * Tests rooms: create, edit, detail and delete through RoomService with joined type and amenity
 * names, refusal to delete a room type in use, the room form's required fields, and the size limit
 * on pictures uploaded in RoomManagePage rendered with bUnit.
 */
using System.ComponentModel.DataAnnotations;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Web.Components.Pages.Rooms;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Tests;

[Collection("app")]
public class RoomTests(AppFactory app)
{
    [Fact]
    public async Task CreateEditDetailAndDeleteRoom()
    {
        using var scope = app.Scope();
        var rooms = app.Get<RoomService>(scope);
        var type = (await app.Get<RoomTypeService>(scope).GetRoomTypesAsync()).First();
        var status = (await app.Get<RoomStatusService>(scope).GetRoomStatusesAsync()).First();
        var amenities = await app.Get<AmenityService>(scope).GetAmenitiesAsync();

        var form = new RoomFormViewModel { RoomNumber = "T1", Price = 1500, MaxAdults = 2, RoomTypeId = type.Id, RoomStatusId = status.Id, AmenityIds = [amenities[0].Id] };
        await rooms.CreateRoomAsync(form);
        var detail = await rooms.GetRoomByIdAsync(form.Id);
        Assert.Equal(type.Name, detail!.RoomTypeName);
        Assert.Equal([amenities[0].Name], detail.AmenityNames);

        form.Price = 1700;
        // Swapping the one amenity for another must leave only the new name, so the old link is
        // removed on update.
        form.AmenityIds = [amenities[1].Id];
        await rooms.UpdateRoomAsync(form);
        detail = await rooms.GetRoomByIdAsync(form.Id);
        Assert.Equal(1700, detail!.Price);
        Assert.Equal([amenities[1].Name], detail.AmenityNames);

        await rooms.DeleteRoomAsync(form.Id);
        Assert.Null(await rooms.GetRoomByIdAsync(form.Id));
    }

    [Fact]
    public async Task RoomTypeInUseCannotBeDeleted()
    {
        using (var scope = app.Scope())
        {
            var types = app.Get<RoomTypeService>(scope);
            var twin = (await types.GetRoomTypesAsync()).Single(t => t.Name == "Dvoulůžkový");
            // The twin type is still used by seeded rooms, so the database refuses the delete with
            // DbUpdateException.
            await Assert.ThrowsAsync<DbUpdateException>(() => types.DeleteRoomTypeAsync(twin.Id));
        }
        // A fresh scope, apart from the context whose save failed, shows room 102 is still listed.
        using var fresh = app.Scope();
        Assert.Contains(await app.Get<RoomService>(fresh).GetRoomsAsync(), r => r.RoomNumber == "102");
    }

    [Fact]
    public void RoomNeedsNumberTypeAndStatus()
    {
        var form = new RoomFormViewModel();
        var errors = new List<ValidationResult>();
        Assert.False(Validator.TryValidateObject(form, new ValidationContext(form), errors, true));
        // Order sorts the messages so the check does not depend on the order they are reported in.
        Assert.Equal(["Číslo pokoje je povinné.", "Status pokoje je povinný.", "Typ pokoje je povinný."], errors.Select(e => e.ErrorMessage).Order());
    }

    [Fact]
    public async Task TooLargePictureIsRefusedWithAMessage()
    {
        using var scope = app.Scope();
        await using var pages = app.Pages(scope);
        var page = pages.Render<RoomManagePage>();

        // A file one byte over 5 MiB must be refused with the message and no preview image.
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[5 * 1024 * 1024 + 1], "velky.png"));
        page.WaitForAssertion(() => Assert.Contains("Soubor je příliš velký.", page.Markup));
        Assert.Empty(page.FindAll("img"));

        // A three-byte file is then accepted and shown as the page's only image, and the earlier
        // message is gone.
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "maly.png"));
        page.WaitForAssertion(() => Assert.Single(page.FindAll("img")));
        Assert.DoesNotContain("Soubor je příliš velký.", page.Markup);
    }
}
