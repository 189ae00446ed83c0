using System.IO;
using System.Threading.Tasks;

namespace CRM.Regras.utils
{
    /// <summary>
    /// Image work the rules hand to the platform (the app gives its implementation to
    /// Application.IniciaContextoComumSmart).
    /// </summary>
    public interface IImageUtils
    {
        Task<Stream> RotateAsync(Stream stream, float degress);
        Task<byte[]> RotateAsync(byte[] bytes, float degress);
        Task<string> RotateAsync(string path, float degress);
        Task<(int Width, int Height)?> GetWidthHeightImage(string path);
    }
}
