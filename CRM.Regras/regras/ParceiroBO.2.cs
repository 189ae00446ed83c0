using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class ParceiroBO
    {
        /// <summary>
        /// The partner; its images only with CarregarImagens, its default place (localpadrao)
        /// only with CarregarLocalPadrao.
        /// </summary>
        public Parceiro Get(long IDParceiro, bool CarregarImagens = false, bool CarregarLocalPadrao = false)
        {
            var Parceiro = ParceiroDAO.GetPorID(IDParceiro, !CarregarImagens);
            if (CarregarLocalPadrao && Parceiro?.idLocalPadrao != null)
                Parceiro.localpadrao = new LocalDAO(TransactionDB, Controller).GetPorID(Parceiro.idLocalPadrao.Value);
            return Parceiro;
        }

        public Task<Parceiro> GetAsync(long IDParceiro)
        {
            return ParceiroDAO.GetPorIDAsync(IDParceiro, true);
        }

        /// <summary>
        /// The partner as the information screen shows it: without images, with its default
        /// place.
        /// </summary>
        public async Task<Parceiro> CarregaInformacoesParceiro(long IDParceiro)
        {
            var Parceiro = await ParceiroDAO.GetPorIDAsync(IDParceiro, true);
            if (Parceiro?.idLocalPadrao != null)
                Parceiro.localpadrao = await new LocalDAO(TransactionDB, Controller).GetPorIDAsync(Parceiro.idLocalPadrao.Value);
            return Parceiro;
        }
    }
}
