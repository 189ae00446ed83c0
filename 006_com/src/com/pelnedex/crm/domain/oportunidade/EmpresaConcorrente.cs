using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("EMPRESACONCORRENTE")]
    public class EmpresaConcorrente
    {
    }
}
