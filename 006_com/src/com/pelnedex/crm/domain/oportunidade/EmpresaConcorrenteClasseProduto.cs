using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("EMPRESACONCORRENTECLASSEPRODUTO")]
    public class EmpresaConcorrenteClasseProduto
    {
    }
}
