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
    }
}
