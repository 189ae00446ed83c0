using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    public partial class TalhaoFisicoBO
    {
        /// <summary>
        /// The fields of the partner's property (through its property link) planted in the
        /// season.
        /// </summary>
        public List<Talhaofisico> GetListTalhoesPropriedadePorPlantio(long? IDParceiro, long? IDVinculoImobiliario, long? IDSafra)
        {
            return TalhaoFisicoDAO.GetListPropriedadePorPlantio(IDParceiro ?? 0, IDVinculoImobiliario ?? 0, IDSafra ?? 0);
        }

        /// <summary>The field; with CarregaDependencias also the acronym of its unit of measure.</summary>
        public Talhaofisico Get(long IDTalhaoFisico, bool CarregaDependencias)
        {
            var Talhao = TalhaoFisicoDAO.Get(IDTalhaoFisico);
            if (CarregaDependencias)
                CarregaDependenciasTalhao(Talhao);
            return Talhao;
        }

        /// <inheritdoc cref="Get(long, bool)"/>
        public async System.Threading.Tasks.Task<Talhaofisico> GetAsync(long IDTalhaoFisico, bool CarregaDependencias)
        {
            var Talhao = await TalhaoFisicoDAO.GetAsync(IDTalhaoFisico);
            if (CarregaDependencias)
                CarregaDependenciasTalhao(Talhao);
            return Talhao;
        }

        private void CarregaDependenciasTalhao(Talhaofisico Talhao)
        {
            if (Talhao?.IDUnidadeDeMedida != null)
                Talhao.siglaUnidadeDeMedida = new CRM.DAO.dao.UnidadeDeMedidaDAO(TransactionDB, Controller).Get(Talhao.IDUnidadeDeMedida.Value)?.Sigla;
        }

        /// <summary>
        /// The fields of a perennial crop for the partner's property link in the season: those
        /// inspected in it (a perennial is not planted each season).
        /// </summary>
        public List<Talhaofisico> GetListTalhoesPerene(long? IDParceiro, long? IDVinculoImobiliario, long? IDSafra, long? IDPropriedade)
        {
            return TalhaoFisicoDAO.GetTalhaoPerenePorVistoria(IDParceiro ?? 0, IDVinculoImobiliario ?? 0, IDSafra ?? 0);
        }
    }
}
