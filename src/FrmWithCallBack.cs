/*
 * An empty base form deriving from Sunny.UI's UIPage, adding no members.
 */
using Sunny.UI;

namespace Obsalin
{
    public class FrmWithCallBack : UIPage
    {
    }
}
