/*
 * Insert is 1 and Update is 2; the default zero matches neither.
 */
using CRM.Entidades.EnumDescription;

namespace CRMSync.Client.Models
{
    public enum TipoEnvio
    {
        [EnumDescription("Insert")]
        Insert = 1,

        [EnumDescription("Update")]
        Update = 2
    }

}
