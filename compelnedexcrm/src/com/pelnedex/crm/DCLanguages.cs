using Android.App;

namespace com.pelnedex.crm
{
    /// <summary>
    /// The keys of the app's translated messages, by output group: each key names the string
    /// resource that holds the text.
    /// </summary>
    public static class KeysForTranslation
    {
        public static readonly ChavesDeTraducao GEROutput = new ChavesDeTraducao();
    }

    /// <summary>Keys of one output group; every key is its own resource name.</summary>
    public class ChavesDeTraducao
    {
        public string this[string chave] => chave;
    }

    /// <summary>Translates a message key into the text of the app's language (its string resources).</summary>
    public class DCLanguages
    {
        public static DCLanguages Instance { get; } = new DCLanguages();

        /// <summary>The string resource named by the key; the key itself when there is none.</summary>
        public string GetTranslation(string chave)
        {
            var contexto = Application.Context;
            var id = contexto?.Resources?.GetIdentifier(chave, "string", contexto.PackageName) ?? 0;
            return id != 0 ? contexto.GetString(id) : chave;
        }
    }
}
