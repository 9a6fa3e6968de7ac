/*
 * Lets a signed-in user create a new room or edit an existing one, with an optional uploaded
 * photo. On load it fills the category list and, when the route carries a room id, copies the
 * stored room into the form model and keeps its images; an unknown id returns the user to the room
 * list. Choosing a file uploads it at once and registers it as a room image, which waits in
 * roomImage until Submit. Submit saves the room first and only then links that pending image to
 * the room's id, so an image is never attached to a room that failed to save.
 */
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Application.ViewModels.RoomCategory;
using BelmeLix.Application.ViewModels.RoomImage;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using System.IO;

namespace BelmeLix.Web.Components.Pages.Rooms;

[Authorize]
[Route("/spravovat-pokoj/{roomId:int?}")]
[Route("/vytvorit-pokoj")]
public partial class RoomManagePage : ComponentBase
{
    /// <summary>
    /// Null on the "/vytvorit-pokoj" route, which puts the page in create mode; a value selects
    /// edit mode in both OnInitializedAsync and Submit.
    /// </summary>
    [Parameter] public int? roomId { get; set; } // Parameter for id

    protected override async Task OnInitializedAsync()
    {
        // List categories
        var filter = new RoomCategoriesFilterViewModel();
        filter.Deleted = false;
        filter.Page = 0;
        // With Page 0 and Size 99, the category choice holds at most the first 99 non-deleted
        // categories, sorted afterwards by name.
        filter.Size = 99;
        var res = await RoomCategoryUiService.ReadPage(filter);
        categories = res.Data.OrderBy(c => c.Name).ToList();

        // List room
        if(roomId.HasValue) {
            // A null result means no such room; the method navigates away and returns before the
            // room or images fields are set.
            var existRoom = await RoomUiService.ReadOne((int)roomId);
            if (existRoom == null) {
                NavigationManager.NavigateTo($"/pokoje");
                return;
            }

            // RoomCategoryId is read from the nested RoomCategory, so the loaded room must carry
            // its category.
            room = new UpdateRoomViewModel {
                RoomShowName = existRoom.RoomShowName,
                DefaultRentPrice = existRoom.DefaultRentPrice,
                DefaultDepositPrice = existRoom.DefaultDepositPrice,
                Area = existRoom.Area,
                RoomCategoryId = existRoom.RoomCategory.Id,
                Shortname = existRoom.Shortname,
                Floor = existRoom.Floor,
                Amenities = existRoom.Amenities ?? new List<string>()
            };

            // Stays null when the loaded room has no image collection; later removals use ?. for
            // that case.
            images = existRoom.Images?.ToList();
        }

        base.OnInitialized();
    }


    /// <summary>
    /// The form does not await this async void handler, so StateHasChanged is called by hand to
    /// show the loading state before the service calls and to clear it afterwards.
    /// </summary>
    private async void Submit(EditContext context)
    {
        if (context.Validate())
        {
            SubmitLoading = true;
            StateHasChanged();

            if (roomId.HasValue)
            { // Page in edit mode
                var res = await RoomUiService.UpdateOne((int)roomId, room);

                if(res != null) {
                    // The image is linked with the route id only after the update returns a
                    // result; in create mode the link uses the id of the newly created room
                    // instead.
                    if(roomImage != null) {
                        await RoomUiService.AddImage((int)roomImage.Id, roomId.Value);
                    }

                    Snackbar.Add("Pokoj úspěšně upraven!", Severity.Success);
                    NavigationManager.NavigateTo($"/pokoj/{roomId}");
                }
                else {
                    Snackbar.Add("Nepodařilo se upravit pokoj..", Severity.Error);
                }
            }
            else
            { // Page in create mode
                var res = await RoomUiService.CreateOne(room);

                if(res != null) {
                    if(roomImage != null) {
                        await RoomUiService.AddImage((int)roomImage.Id, res.Id);
                    }

                    Snackbar.Add("Nový pokoj úspěšně vytvořen!", Severity.Success);
                    NavigationManager.NavigateTo($"/pokoj/{res.Id}");
                }
                else {
                    Snackbar.Add("Nepodařilo se vytvořit nový pokoj..", Severity.Error);
                }
            }

            SubmitLoading = false;
            StateHasChanged();

        }
        else
        {
            // Validation failed
        }
    }

    private async Task OnFileSelected(InputFileChangeEventArgs e)
    {
        var file = e.File;
        if (file != null) {
            fileUploadLoading = true;
            StateHasChanged();

            // 1024 * 1024 * 20 = 20,971,520 bytes; a larger file is refused with the error
            // message.
            long maxFileSize = 1024l * 1024l * 20l;
            // The whole file is buffered in memory so it can be sent as one byte array.
            using var stream = new MemoryStream();
            try {
                await using var readStream = file.OpenReadStream(maxFileSize);
                await readStream.CopyToAsync(stream);
            }
            catch (IOException) {
                Snackbar.Add($"Při nahrávání souboru došlo k neočekávané chybě..", Severity.Error);
                fileUploadLoading = false;
                StateHasChanged();
                return;
            }

            var uploadFile = new BelmeLix.Application.Files.UploadFile {
                Data = stream.ToArray(),
                FileName = file.Name,
                FolderPath = "/home/appuser/work/cshp/cshp_2/img/"
            };

            var fileRes = await FileUiService.UploadFile(uploadFile);
            // A null upload result means the upload failed, and no image record is created.
            if(fileRes != null) {
                var createImage = new CreateRoomImageViewModel {
                    Name = fileRes.FileName,
                    Path = fileRes.FilePath,
                    Type = fileRes.MimeType
                };

                // The image record is created without a room; choosing another file replaces this
                // pending image before Submit links it.
                roomImage = await RoomImageUiService.CreateOne(createImage);
                StateHasChanged();
                if(roomImage != null) {
                    Snackbar.Add($"Nahrávání souboru proběhlo úspěšně! ({roomImage.Name})", Severity.Success);
                }
                else {
                    Snackbar.Add($"Při nahrávání souboru došlo k neočekávané chybě..", Severity.Error);
                }
            }
            else {
                StateHasChanged();
                Snackbar.Add($"Při nahrávání souboru došlo k neočekávané chybě..", Severity.Error);
            }

            fileUploadLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Clears the pending image. In edit mode it also asks the service to detach the image from the
    /// room and removes the returned image from the local list.
    /// </summary>
    private async Task RemoveRoomImage() {
        if (roomImage != null) {
            var imageId = (int)roomImage.Id;
            roomImage = null;
            if (roomId.HasValue) {
                images?.Remove(await RoomUiService.RemoveImage(imageId, roomId.Value));
            }
            StateHasChanged();
        }
    }
}
