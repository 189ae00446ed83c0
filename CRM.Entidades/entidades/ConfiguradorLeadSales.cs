using CRM.Entidades.enums;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// The lead configurator's settings for converting a lead (the sales side): read from the
    /// business group's ConfiguradorLead, which converts to it.
    /// </summary>
    public class ConfiguradorLeadSales
    {
        public long IDConfiguradorLead { get; set; }
        public ConversoesPermitidasLeadEnum ConversoesPermitidas { get; set; }
        public SimNaoEnum ExibirMensagemAdicionarOportunidadeAoConverter { get; set; }

        public static implicit operator ConfiguradorLeadSales(ConfiguradorLead configurador)
        {
            if (configurador == null)
                return null;
            return new ConfiguradorLeadSales
            {
                IDConfiguradorLead = configurador.IDConfiguradorLead,
                ConversoesPermitidas = configurador.ConversoesPermitidas,
                ExibirMensagemAdicionarOportunidadeAoConverter = configurador.ExibirMensagemAdicionarOportunidadeAoConverter
            };
        }
    }
}
