/*
 * Plain id and text pair with no SQLite attributes, whose ToString returns descricao for display.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial
{
    public class UtilizaInseminacao
    {
        public long idUtilizaInseminacao { get; set; }
        public string descricao { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
