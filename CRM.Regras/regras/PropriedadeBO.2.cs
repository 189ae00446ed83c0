using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class PropriedadeBO
    {
        /// <summary>
        /// The property; with CarregarLocal also its place (Local).
        /// </summary>
        public Propriedade Get(long IDPropriedade, bool CarregarLocal)
        {
            var Propriedade = PropriedadeDAO.Get(IDPropriedade);
            if (CarregarLocal && Propriedade?.IDLocal != null)
                Propriedade.Local = new LocalDAO(TransactionDB, Controller).GetPorID(Propriedade.IDLocal.Value);
            return Propriedade;
        }

        public Task<Local> GetLocalAsync(long IDLocal)
        {
            return new LocalDAO(TransactionDB, Controller).GetPorIDAsync(IDLocal);
        }

        /// <summary>
        /// Cultivable area of the property: the cultivable fields linked to its place; null when
        /// the property or its place is unknown.
        /// </summary>
        public async Task<decimal?> GetValorAreaCultivavelPropriedadeAsync(long? IDPropriedade)
        {
            if (IDPropriedade == null)
                return null;
            var Propriedade = PropriedadeDAO.Get(IDPropriedade.Value);
            if (Propriedade?.IDLocal == null)
                return null;
            return await new LocalDAO(TransactionDB, Controller).GetAreaCultivavelByIDLocal(Propriedade.IDLocal.Value);
        }

        public decimal? GetValorAreaCultivavelPropriedade(long? IDPropriedade)
        {
            return GetValorAreaCultivavelPropriedadeAsync(IDPropriedade).GetAwaiter().GetResult();
        }

        /// <summary>
        /// A GPS coordinate written with a point and at most 13 decimal places; text that is not
        /// a number is returned unchanged.
        /// </summary>
        public string GetLocalizacaoComTrezeCasaDecimais(string Coordenada)
        {
            if (string.IsNullOrWhiteSpace(Coordenada))
                return Coordenada;
            if (!decimal.TryParse(Coordenada.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal Valor))
                return Coordenada;
            return Math.Round(Valor, 13, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
        }
    }
}
