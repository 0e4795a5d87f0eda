/*
 * Declares a helper class that has no members and does nothing.
 */
using System.Drawing.Text;

namespace FenteLio
{
    public class FontHelper
    {
    }
}
