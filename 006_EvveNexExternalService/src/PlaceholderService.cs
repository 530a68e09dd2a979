/*
 * Declares an empty public class with no members or behavior.
 */
namespace EvveNex.ExternalService
{
    public class PlaceholderService
    {
    }
}
