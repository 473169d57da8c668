/*
 * Adds a null test that can be called on any object, even a null reference.
 */
namespace Quavibex
{
    public static class ObjectExtension
    {
        public static bool IsNotNull(this object self)
        {
            return self != null;
        }
    }
}
