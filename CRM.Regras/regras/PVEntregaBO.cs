using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Delivery settings and the seller's delivery point.
    /// </summary>
    public class PVEntregaBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVEntregaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// Which delivery data are worked out (CONFIGURACOES, '1' = on): PVENTREGA_BUSCA_PREVISAO,
        /// PVENTREGA_DISTANCIA_ROTA, PVENTREGA_DISTANCIA_PONTO, PVENTREGA_MODALIDADES_ROTA,
        /// PVENTREGA_MODALIDADES_PONTO.
        /// </summary>
        public PVEntregaParametro GetParametro()
        {
            var Configuracoes = new ConfiguracoesDAO(TransactionDB, Controller);
            bool Ligado(string Chave) => "1".Equals(Configuracoes.GetValorConfiguracao(Chave));
            return new PVEntregaParametro
            {
                BuscaPrevisaoEntrega = Ligado("PVENTREGA_BUSCA_PREVISAO"),
                EntregaDistanciaRota = Ligado("PVENTREGA_DISTANCIA_ROTA"),
                EntregaDistanciaPontoEntrega = Ligado("PVENTREGA_DISTANCIA_PONTO"),
                EntregaModalidadesRota = Ligado("PVENTREGA_MODALIDADES_ROTA"),
                EntregaModalidadesPonto = Ligado("PVENTREGA_MODALIDADES_PONTO")
            };
        }

        /// <summary>
        /// The seller's delivery point: the site of the user's branch with its coordinates (the
        /// one known is kept when the branch has no site).
        /// </summary>
        public async Task<ContainerLocalizacaoEntrega> BuscarMinhaLocalizacao(ContainerLocalizacaoEntrega Atual)
        {
            var Filial = await new FilialDAO(TransactionDB, Controller).GetGenericAsync(Contexto.Instance.IDFilial);
            if (Filial == null || Filial.IDLocal <= 0)
                return Atual;
            var Local = await new LocalDAO(TransactionDB, Controller).GetGenericAsync(Filial.IDLocal);
            if (Local == null)
                return Atual;
            return new ContainerLocalizacaoEntrega
            {
                IDPontoDeEntrega = Local.IDLocal,
                DescricaoPontoEntrega = Local.Descricao,
                Latitude = Local.Latitude,
                Longitude = Local.Longitude
            };
        }
    }
}
