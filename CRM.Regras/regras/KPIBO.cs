using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over KPI: the reads and writes the screens make, through KPIDAO.
    /// </summary>
    public partial class KPIBO
    {
        private readonly KPIDAO KPIDAO;

        public KPIBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            KPIDAO = new KPIDAO(TransactionDB, Controller);
        }

        public List<KPI> GetKPisDoPerfilDeAcessoDoUsuario()
        {
            return KPIDAO.GetKPisDoPerfilDeAcessoDoUsuario();
        }
        /// <summary>
        /// The dashboard's KPI catalog: one KPI a template (IDKPI the template's number), with its
        /// tab category and title; narrowed to the category, to the KPIs tied to the widget
        /// configurator, to titles containing Titulo and to the template, each when given.
        /// </summary>
        public List<KPI> PreparaKPIs(CategoriaWidgetAbas? Categoria, long IDConfiguradorDeWidgetsKPI, string Titulo, TemplateKPI? Template)
        {
            var kpis = Enum.GetValues(typeof(TemplateKPI)).Cast<TemplateKPI>()
                .Select(t => new KPI
                {
                    IDKPI = (long)t,
                    Template = t,
                    IDCategoriaAbas = CategoriaDoTemplate(t),
                    Titulo = TituloDoTemplate(t)
                });

            if (Categoria != null)
                kpis = kpis.Where(k => k.IDCategoriaAbas == Categoria.Value);
            if (IDConfiguradorDeWidgetsKPI > 0)
            {
                var doConfigurador = KPIDAO.GetByList(IDConfiguradorDeWidgetsKPI).Select(k => k.IDKPI).ToList();
                kpis = kpis.Where(k => doConfigurador.Contains(k.IDKPI));
            }
            if (!string.IsNullOrWhiteSpace(Titulo))
                kpis = kpis.Where(k => k.Titulo.IndexOf(Titulo, StringComparison.OrdinalIgnoreCase) >= 0);
            if (Template != null)
                kpis = kpis.Where(k => k.Template == Template.Value);
            return kpis.ToList();
        }

        private static CategoriaWidgetAbas CategoriaDoTemplate(TemplateKPI Template)
        {
            switch (Template)
            {
                case TemplateKPI.TotalDeAtendimentosReais:
                case TemplateKPI.TotalDeAtendimentosPotenciais:
                case TemplateKPI.TotalDeAtendimentosEmpresa:
                case TemplateKPI.TotalDeAtendimentosComAtividade:
                    return CategoriaWidgetAbas.OperacaoAtendimentos;
                case TemplateKPI.ParceiroLimiteDeCredito:
                    return CategoriaWidgetAbas.OperacaoCredito;
                case TemplateKPI.NotasEmitidasFaturamentoMensal:
                    return CategoriaWidgetAbas.OperacaoVendas;
                case TemplateKPI.ProdutoresVencidos:
                case TemplateKPI.SaldoEmAbertoDeProdutores:
                    return CategoriaWidgetAbas.OperacaoFinanceiro;
                case TemplateKPI.SaldoEntregaFuturaNoMesVigente:
                case TemplateKPI.SaldoEntregaFuturaMesAnterior:
                case TemplateKPI.SaldoEntregaFuturaEvolucaoMes:
                    return CategoriaWidgetAbas.OperacaoSaldoEntregaFutura;
                default:
                    return CategoriaWidgetAbas.OperacaoOportunidades;
            }
        }

        /// <summary>
        /// The template's name in words ("TotalDeAtendimentosReais" gives "Total de atendimentos
        /// reais"; "EM_CLIENTE" gives "em cliente").
        /// </summary>
        private static string TituloDoTemplate(TemplateKPI Template)
        {
            var nome = Template.ToString().Replace("_", " ");
            var texto = new System.Text.StringBuilder();
            for (int i = 0; i < nome.Length; i++)
            {
                char c = nome[i];
                bool novaPalavra = i > 0 && char.IsUpper(c) && char.IsLower(nome[i - 1]);
                if (novaPalavra)
                    texto.Append(' ');
                texto.Append(texto.Length == 0 ? c : char.ToLowerInvariant(c));
            }
            return texto.ToString();
        }
    }
}
