using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container
{
    public class ContainerSSFiltro
    {
        public ContainerSSFiltro() { }

        /// <summary>
        /// A copy of another filter (the filter dialog edits a copy of the active one).
        /// </summary>
        public ContainerSSFiltro(ContainerSSFiltro Filtro)
        {
            if (Filtro == null)
                return;
            TipoDeAtendimento = Filtro.TipoDeAtendimento;
            DataFiltro = Filtro.DataFiltro;
            Servico = Filtro.Servico;
            Parceiro = Filtro.Parceiro;
            CodSolicitacao = Filtro.CodSolicitacao;
            DocOrigem = Filtro.DocOrigem;
            Prioridade = Filtro.Prioridade;
            MaquinaParada = Filtro.MaquinaParada;
            Situacao = Filtro.Situacao;
        }

        public TipoDeAtendimento TipoDeAtendimento { get; set; }
        public DateTime DataFiltro { get; set; }
        public Servico Servico { get; set; }
        public Parceiro Parceiro { get; set; }
        public long? CodSolicitacao { get; set; }
        public string DocOrigem { get; set; }
        public SSSolicitacao_Prioridade? Prioridade { get; set; }
        public SSSolicitacao_Sim_Nao? MaquinaParada { get; set; }
        public SSSolicitacao_Situacao? Situacao { get; set; }
    }
}
