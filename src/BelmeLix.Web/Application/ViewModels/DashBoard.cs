/*
 * Empty dashboard view model that carries no data.
 */
namespace BelmeLix.Application.ViewModels.DashBoard;

public class DashBoardViewModel
{
}
