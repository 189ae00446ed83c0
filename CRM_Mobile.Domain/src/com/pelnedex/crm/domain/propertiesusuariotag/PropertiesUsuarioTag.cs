/*
 * Carries two optional ids read through Column attributes; either may be null.
 */
using SQLite;
namespace com.pelnedex.crm.domain.propertiesusuariotag
{
    public class PropertiesUsuarioTag
    {
        [Column("IDTIPOVIAGEM")]
        public long? idTipoViagem { get; set; }

        [Column("IDTIPOPAVIMENTACAO")]
        public long? idTipoPavimentacao { get; set; }
    }
}
