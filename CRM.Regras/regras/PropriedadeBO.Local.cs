using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System;
using System.Globalization;
using System.Linq;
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

        /// <summary>
        /// The place of a property (Local, with its address and phone) and the total area of the
        /// property kept there; null when there is no such place.
        /// </summary>
        public async Task<CRM.Entidades.container.ContainerLocalPropriedade> GetLocalAsync(long IDLocal)
        {
            var local = await new LocalDAO(TransactionDB, Controller).GetPorIDAsync(IDLocal);
            if (local == null)
                return null;
            var propriedade = (await PropriedadeDAO.GetAllAsync()).FirstOrDefault(x => x.IDLocal == IDLocal);
            return new CRM.Entidades.container.ContainerLocalPropriedade { Local = local, Area = propriedade?.AreaTotal };
        }

        /// <summary>
        /// The partner's properties in the form the demonstration field asks for: active places
        /// only when somenteAtivos; leased or owned ones in force when apenasArrendamentos or
        /// carregarArrendamentos; the partner's own (not its parent's) when apenasPropriedade;
        /// those in the state idUnidadeFederativa when it is above 0; each with its place when
        /// carregarLocal.
        /// </summary>
        public async Task<System.Collections.Generic.List<Propriedade>> GetListPorParceiroAsync(long idParceiro, long? idPropriedade, bool somenteAtivos, bool apenasPropriedade,
            bool apenasArrendamentos, bool carregarArrendamentos, bool carregarLocal, long idUnidadeFederativa)
        {
            var propriedades = await PropriedadeDAO.GetListPorParceiroAsync(idParceiro, idPropriedade, somenteAtivos, true, apenasArrendamentos || carregarArrendamentos, !apenasPropriedade);
            if (idUnidadeFederativa > 0)
            {
                var cidadeDAO = new CidadeDAO(TransactionDB, Controller);
                propriedades = propriedades.Where(x => cidadeDAO.Get(x.IDCidade)?.IDUnidadeFederativa == idUnidadeFederativa).ToList();
            }
            if (carregarLocal)
            {
                var localDAO = new LocalDAO(TransactionDB, Controller);
                foreach (var propriedade in propriedades.Where(x => x.IDLocal.HasValue))
                    propriedade.Local = localDAO.GetPorID(propriedade.IDLocal.Value);
            }
            return propriedades;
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
