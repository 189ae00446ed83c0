using SQLite;

namespace com.pelnedex.crm.domain.usuariolocal
{
    [Table("USUARIOLOCAL")]
    public class UsuarioLocal
    {
    }
}
