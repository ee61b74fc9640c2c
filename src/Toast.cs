/*
 * Contract for showing a short message, looked up through DependencyService by pages.
 */
namespace MyVTUCSE
{
    public interface Toast
    {
        void Show(string message);
    }
}
