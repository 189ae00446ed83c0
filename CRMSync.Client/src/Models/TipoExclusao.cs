/*
 * Deletion kinds; the deleted-record query builders use Fisica for the Fisica variant and every
 * other value for Logica.
 */
using CRM.Entidades.EnumDescription;

namespace CRMSync.Client.Models
{
    public enum TipoExclusao
    {
        [EnumDescription("{{TZ_TXT_FISICA}}")]
        Fisica = 1,

        [EnumDescription("{{TZ_TXT_LOGICA}}")]
        Logica = 2
    }
}
