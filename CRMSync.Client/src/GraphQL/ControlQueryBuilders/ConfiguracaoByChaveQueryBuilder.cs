using Serilog;

namespace CRMSync.Client.GraphQL.ControlQueryBuilders
{
    public class ConfiguracaoByChaveQueryBuilder
    {

        public string Chave { get; set; }

        public ConfiguracaoByChaveQueryBuilder()
        {
            
        }

        public string Build()
        {
            var config = new CRM.Entidades.entidades.Configuracao();
            var fieldSelector = $"IDConfiguracao Chave Valor".ToLower();

            return $"query {{ configuracaobychave(chave:  \"" + Chave+ "\") { " + fieldSelector + "  } }";
        }
    }
}
