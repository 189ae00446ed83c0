using SQLite;

namespace com.pelnedex.crm.domain.usuariofilial
{
    [Table("USUARIOFILIAL")]
    public class UsuarioFilial
    {
    }
}
