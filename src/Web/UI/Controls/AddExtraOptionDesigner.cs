/*
 * Design-time support for AddExtraOptionExtender, with all behaviour inherited unchanged from the
 * toolkit's generic extender designer.
 */
#region Using
using AjaxControlToolkit.Design;
#endregion
namespace DORLERO.Web.UI.Controls
{
    internal class AddExtraOptionDesigner : ExtenderControlBaseDesigner<AddExtraOptionExtender>
    {
    }
}
