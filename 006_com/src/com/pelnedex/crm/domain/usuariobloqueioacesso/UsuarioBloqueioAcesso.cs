using SQLite;

namespace com.pelnedex.crm.domain.usuariobloqueioacesso
{
    [Table("USUARIOBLOQUEIOACESSO")]
    public class UsuarioBloqueioAcesso
    {
    }
}
