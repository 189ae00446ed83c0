// Stand-in for Mono.Android's Android.Text: text watchers, editables, spans kept as plain text,
// Html.FromHtml with the tags stripped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        NumberFlagSigned = 4096, NumberFlagDecimal = 8192, NumberVariationPassword = 16,
        TextFlagCapCharacters = 4096, TextFlagCapWords = 8192, TextFlagCapSentences = 16384, TextFlagAutoCorrect = 32768,
        TextFlagMultiLine = 131072, TextFlagNoSuggestions = 524288, TextVariationPassword = 128, TextVariationVisiblePassword = 144,
        TextVariationEmailAddress = 32, TextVariationPersonName = 96, TextVariationUri = 16, TextVariationWebPassword = 224,
        DatetimeVariationDate = 16, DatetimeVariationTime = 32, DatetimeVariationNormal = 0,
    }

    public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18 }
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public interface ISpanned : ICharSequence { }
    public interface ISpannable : ISpanned { void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags); }
    public interface IEditable : ISpannable
    {
        IEditable Append(ICharSequence text);
        IEditable Append(string text);
        void Clear();
        IEditable Insert(int where, ICharSequence text);
        IEditable Replace(int st, int en, ICharSequence text);
        IEditable Delete(int st, int en);
    }
    public interface IInputFilter : IJavaObject { ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend); }

    public class SpannedString : Java.Lang.Object, ISpannable
    {
        protected string text;
        public SpannedString(string text) { this.text = text ?? ""; }
        public SpannedString(ICharSequence text) : this(text?.ToString()) { }
        public char CharAt(int index) => text[index];
        public int Length() => text.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new SpannedString(text.Substring(start, end - start));
        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => text.GetEnumerator();
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public void RemoveSpan(Java.Lang.Object what) { }
        public override string ToString() => text;
    }

    public class SpannableStringBuilder : SpannedString, IEditable
    {
        public SpannableStringBuilder() : base("") { }
        public SpannableStringBuilder(string text) : base(text) { }
        public SpannableStringBuilder(ICharSequence text) : base(text) { }
        public IEditable Append(ICharSequence t) { text += t?.ToString(); return this; }
        public IEditable Append(string t) { text += t; return this; }
        public SpannableStringBuilder Append(ICharSequence t, Java.Lang.Object what, SpanTypes flags) { text += t?.ToString(); return this; }
        public void Clear() => text = "";
        public IEditable Insert(int where, ICharSequence t) { text = text.Insert(where, t?.ToString() ?? ""); return this; }
        public IEditable Replace(int st, int en, ICharSequence t) { text = text.Substring(0, st) + t + text.Substring(en); return this; }
        public IEditable Delete(int st, int en) { text = text.Remove(st, en - st); return this; }
    }

    public sealed class Editable : SpannableStringBuilder
    {
        public Editable(string text) : base(text) { }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(ICharSequence text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
        public TextChangedEventArgs(string text, int start, int beforeCount, int afterCount) { Text = text ?? string.Empty; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => new SpannedString(Strip(source));
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => FromHtml(source);
        public static ISpanned FromHtml(string source, IImageGetter imageGetter, ITagHandler tagHandler) => FromHtml(source);
        public static ISpanned FromHtml(string source, FromHtmlOptions flags, IImageGetter imageGetter, ITagHandler tagHandler) => FromHtml(source);
        public interface IImageGetter : IJavaObject { Android.Graphics.Drawables.Drawable GetDrawable(string source); }
        public interface ITagHandler : IJavaObject { void HandleTag(bool opening, string tag, IEditable output, Org.Xml.Sax.IXMLReader xmlReader); }
        public static string ToHtml(ISpanned text) => text?.ToString();
        public static string EscapeHtml(ICharSequence text) => System.Net.WebUtility.HtmlEncode(text?.ToString());
        static string Strip(string html)
        {
            if (html == null) return "";
            var s = Regex.Replace(html, @"<\s*br\s*/?>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"</\s*p\s*>", "\n\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, "<[^>]*>", "");
            return System.Net.WebUtility.HtmlDecode(s).TrimEnd('\n');
        }
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(ICharSequence str) => str == null || str.Length() == 0;
        public static string Join(string delimiter, IEnumerable<object> tokens) => string.Join(delimiter, tokens);
        public static bool IsDigitsOnly(string str) => str.All(char.IsDigit);
        public static bool Equals(string a, string b) => a == b;
        public static string HtmlEncode(string s) => System.Net.WebUtility.HtmlEncode(s);
        public enum TruncateAt { Start = 0, Middle = 1, End = 2, Marquee = 3 }
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend) => null;
    }

    public class Selection
    {
        public static void SetSelection(ISpannable text, int index) { }
    }
}

namespace Org.Xml.Sax
{
    public interface IXMLReader : IJavaObject { }
}

namespace Android.Text.Format
{

    public static class Formatter
    {
        public static string FormatFileSize(Android.Content.Context context, long sizeBytes) => sizeBytes < 1024 ? sizeBytes + " B" : sizeBytes < 1048576 ? (sizeBytes / 1024.0).ToString("0.00") + " kB" : (sizeBytes / 1048576.0).ToString("0.00") + " MB";
    }
}
