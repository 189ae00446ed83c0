using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.contaContabilParceiro
{
    [Table("CONTACONTABILPARCEIRO")]
    public class ContaContabilParceiro
    {
    }
}
