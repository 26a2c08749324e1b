/*
 * Contract for asynchronously reading whether the operating system uses a light or dark theme.
 */
using System.Threading.Tasks;

namespace MELRATOR
{
    public enum Theme
    {
        Light,
        Dark
    }
    public interface IEnvironment
    {
        Task<Theme> GetOperatingSystemTheme();
    }
}
