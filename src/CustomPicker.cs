/*
 * An empty Picker subclass, so it behaves exactly as Picker does.
 */
using Xamarin.Forms;

namespace Binet
{
    public class CustomPicker : Picker
    {
    }
}
