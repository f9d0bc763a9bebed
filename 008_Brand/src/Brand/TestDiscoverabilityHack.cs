/*
 * Prevent does nothing; calling it only creates a reference to this type.
 */
namespace Brand
{
    public class TestDiscoverabilityHack
    {
        public static void Prevent() { }
    }
}
