// Stand-in for Plugin.Clipboard: the text goes to the Android stand-in's clipboard.
using System;
using System.Threading.Tasks;
using Plugin.Clipboard.Abstractions;

namespace Plugin.Clipboard
{
    public static class CrossClipboard
    {
        static readonly Lazy<IClipboard> current = new Lazy<IClipboard>(() => new ClipboardImplementation());
        public static IClipboard Current => current.Value;
    }

    class ClipboardImplementation : IClipboard
    {
        Android.Content.ClipboardManager Manager => (Android.Content.ClipboardManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ClipboardService);
        public void SetText(string text) => Manager.Text = text;
        public Task<string> GetTextAsync() => Task.FromResult(Manager.Text);
    }
}

namespace Plugin.Clipboard.Abstractions
{
    public interface IClipboard
    {
        void SetText(string text);
        Task<string> GetTextAsync();
    }
}
