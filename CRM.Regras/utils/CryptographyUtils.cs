// Stand-in for the decoding of the server's encoded user fields (USUARIO.LICENCIADO). The encoding
// and its key are not in this tree and none is made here: no value can be verified, so DecodificaCampo
// decodes nothing and answers null, and a user outside the contract's user list counts as unlicensed
// (the licence check stays in force).
namespace CRM.Regras.utils
{
    public class CryptographyUtils
    {
        /// <summary>The decoded field; null, as no encoded value can be verified without the key.</summary>
        public string DecodificaCampo(string Campo)
        {
            return null;
        }
    }
}
