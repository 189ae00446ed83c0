using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class LocalBO
    {
        public Local Get(long IDLocal)
        {
            return LocalDAO.GetPorID(IDLocal);
        }

        public Local GetByID(long IDLocal)
        {
            return LocalDAO.GetPorID(IDLocal);
        }

        public Task<Local> GetAsync(long IDLocal)
        {
            return LocalDAO.GetPorIDAsync(IDLocal);
        }

        /// <summary>
        /// The site, with its city (CarregaCidade) and its partner (CarregaParceiro) loaded onto
        /// it when asked and set on the site; null when no site has the id.
        /// </summary>
        public async Task<Local> GetAsync(long IDLocal, bool CarregaCidade, bool CarregaParceiro = false)
        {
            var Local = await LocalDAO.GetPorIDAsync(IDLocal);
            if (Local == null)
                return null;
            if (CarregaCidade && Local.IDCidade.HasValue)
                Local.CidadeEntidade = await new CidadeDAO(LocalDAO.TransactionDB).GetAsync(Local.IDCidade.Value);
            if (CarregaParceiro && Local.IDParceiro.HasValue)
                Local.ParceiroEntidade = await new ParceiroDAO(LocalDAO.TransactionDB).GetPorIDAsync(Local.IDParceiro);
            return Local;
        }

        /// <summary>
        /// The places that collect an order with the payment condition: the logged-in branch's
        /// place. None without a payment condition (nothing is collected then).
        /// </summary>
        public async Task<System.Collections.Generic.List<Local>> GetCobrancaAsync(long? IDPVCondicaoPagamento)
        {
            var Locais = new System.Collections.Generic.List<Local>();
            if (!IDPVCondicaoPagamento.HasValue)
                return Locais;
            var LocalFilial = await LocalDAO.GetLocalDaFilialAsync(CRM.DAO.Contexto.Instance.IDFilial);
            if (LocalFilial != null)
                Locais.Add(LocalFilial);
            return Locais;
        }
    }
}
