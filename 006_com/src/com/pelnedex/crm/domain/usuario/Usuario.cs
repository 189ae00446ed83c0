using SQLite;

namespace com.pelnedex.crm.domain.usuario
{
    [Table("USUARIO")]
    public class Usuario
    {
    }
}
