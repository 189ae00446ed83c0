using com.pelnedex.crm.arquitetura.repository.configuracao;

namespace CRM_Mobile.Global
{
    /// <summary>
    /// The settings that switch screen behaviour on or off, read by their keys from the settings
    /// table each time they are asked for.
    /// </summary>
    public static class Configuracoes
    {
        public static ConfiguracoesPermissoes getConfiguracoesPermissoes()
        {
            return new ConfiguracoesPermissoes(ConfiguracaoRepository.Instance);
        }
    }

    /// <summary>The switches, each the stored value of the setting of its name (null when not set).</summary>
    public class ConfiguracoesPermissoes
    {
        private readonly ConfiguracaoRepository configuracaoRepository;

        public ConfiguracoesPermissoes(ConfiguracaoRepository configuracaoRepository)
        {
            this.configuracaoRepository = configuracaoRepository;
        }

        /// <summary>"1": a visit made on a trip shows (and takes) the trip's date and time.</summary>
        public string EXIBIR_DATA_E_HORA_DO_ATENDIMENTO_DA_VIAGEM => configuracaoRepository.GetValorConfiguracao("EXIBIR_DATA_E_HORA_DO_ATENDIMENTO_DA_VIAGEM");
    }
}
