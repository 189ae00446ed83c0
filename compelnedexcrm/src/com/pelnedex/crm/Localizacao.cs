using System;
using System.Collections;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCConsoleLog = com.pelnedex.crm.arquitetura.cm.geral.DCConsoleLog;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Newtonsoft.Json.Linq;

namespace com.pelnedex.crm
{
    /// <summary>
    /// A point of the device (Latitude/Longitude) that can also hold a second point
    /// (Latitude2/Longitude2) to measure the distance to.
    /// </summary>
    public class DCPontoLocalizacao : PontoLocalizacao
    {
        public double? Latitude2 { get; set; }
        public double? Longitude2 { get; set; }

        /// <summary>Great-circle distance in metres to the second point; null when a coordinate is missing.</summary>
        public double? DistanceTo()
        {
            if (Latitude == null || Longitude == null || Latitude2 == null || Longitude2 == null)
                return null;
            return DistanciaMetros(Latitude.Value, Longitude.Value, Latitude2.Value, Longitude2.Value);
        }

        /// <summary>Great-circle distance in metres between two points given in decimal degrees.</summary>
        public static double DistanciaMetros(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            return utils.maps.Maps.calculaDistanciaMetrosDoisPontos(latitude1, longitude1, latitude2, longitude2);
        }

        /// <summary>Whole kilometres between two points; null when either point or a coordinate is missing.</summary>
        public static int? DistanciaKm(PontoLocalizacao origem, PontoLocalizacao destino)
        {
            if (origem?.Latitude == null || origem.Longitude == null || destino?.Latitude == null || destino.Longitude == null)
                return null;
            return (int)Math.Round(DistanciaMetros(origem.Latitude.Value, origem.Longitude.Value, destino.Latitude.Value, destino.Longitude.Value) / 1000d);
        }

        /// <summary>The point of the logged-in branch: the coordinates of its place (LOCAL).</summary>
        public static async Task<PontoLocalizacao> GetPontoFilialAsync()
        {
            var idLocalFilial = MobileContext.Instance.getIdLocalFilial();
            if (idLocalFilial <= 0)
                return null;
            return (await new LocalBO(null).GetAsync(idLocalFilial))?.PontoLocalizacao;
        }
    }

    /// <summary>
    /// Distances of the order closing. A missing destination means the logged-in branch, the
    /// place the freight leaves from.
    /// </summary>
    public static class ApiService
    {
        public static async Task<int?> GetDistanciaAsync(PontoLocalizacao origem, PontoLocalizacao destino)
        {
            destino ??= await DCPontoLocalizacao.GetPontoFilialAsync();
            return DCPontoLocalizacao.DistanciaKm(origem, destino);
        }
    }

    /// <summary>
    /// Finds the point of a postal code: the city of a place on the device with that postal code,
    /// else the geocoding service (Nominatim's search API) whose address is the NOMINATIM_URL
    /// parameter (127.0.0.1 by default); and measures distances from the found point.
    /// </summary>
    public static class NominatimLocation
    {
        public const string PARAM_NOMINATIM_URL = "NOMINATIM_URL";
        public const string URL_PADRAO = "http://127.0.0.1:8090/";

        /// <summary>
        /// The point of the postal code: the city of a place with it (its city coordinates, else
        /// its own), else the first point the service finds in Brazil; null when none is found or
        /// the service does not answer.
        /// </summary>
        public static async Task<PontoLocalizacao> GetLocationFromziPcode(string cep)
        {
            if (string.IsNullOrWhiteSpace(cep))
                return null;
            var local = await new LocalDAO(null).GetPrimeiroPorCEPAsync(new string(cep.Where(char.IsDigit).ToArray()));
            var pontoLocal = local == null ? null : (PontoLocalizacao.De(local.LatitudeCidade, local.LongitudeCidade) ?? local.PontoLocalizacao);
            if (pontoLocal != null)
                return pontoLocal;
            var url = (ConfiguracaoApp.Valor(PARAM_NOMINATIM_URL) ?? URL_PADRAO).TrimEnd('/') +
                      "/search?format=json&country=Brazil&postalcode=" + Uri.EscapeDataString(cep.Trim());
            try
            {
                using (var cliente = new HttpClient { Timeout = TimeSpan.FromSeconds(15) })
                {
                    var primeiro = JArray.Parse(await cliente.GetStringAsync(url)).FirstOrDefault();
                    if (primeiro == null)
                        return null;
                    return PontoLocalizacao.De((string)primeiro["lat"], (string)primeiro["lon"]);
                }
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCConsoleLog.Log("NominatimLocation: " + ex.Message);
                return null;
            }
        }

        /// <summary>Whole kilometres from the city's point to the given position; null when the city was not found.</summary>
        public static Task<int?> Geouserlocacidade(PontoLocalizacao cidade, double? latitude, double? longitude)
        {
            return Task.FromResult(DCPontoLocalizacao.DistanciaKm(new PontoLocalizacao { Latitude = latitude, Longitude = longitude }, cidade));
        }
    }

    /// <summary>The company, branch and points of a map-base distance request.</summary>
    public class ParamsLocationCompany
    {
        public ParamsLocationCompany(long? idEmpresa, long? idFilial, double? latitude, double? longitude, double? latitudeDestino, double? longitudeDestino)
        {
            IDEmpresa = idEmpresa;
            IDFilial = idFilial;
            Latitude = latitude;
            Longitude = longitude;
            LatitudeDestino = latitudeDestino;
            LongitudeDestino = longitudeDestino;
        }

        public long? IDEmpresa { get; }
        public long? IDFilial { get; }
        public double? Latitude { get; }
        public double? Longitude { get; }
        public double? LatitudeDestino { get; }
        public double? LongitudeDestino { get; }
    }

    public class ResultadoPesquisaMapaBase
    {
        public int? Kilometers { get; set; }
    }

    /// <summary>Map-base distance of the company's branch.</summary>
    public class CrmSyncService
    {
        /// <summary>
        /// Kilometres from the position to the destination given, or else to the place of the
        /// requested branch (the logged-in branch's when none).
        /// </summary>
        public async Task<ResultadoPesquisaMapaBase> ServerPesquisaMapaBaseAsync(ParamsLocationCompany parametros, string token)
        {
            PontoLocalizacao destino = null;
            if (parametros.LatitudeDestino != null && parametros.LongitudeDestino != null)
                destino = new PontoLocalizacao { Latitude = parametros.LatitudeDestino, Longitude = parametros.LongitudeDestino };
            else if (parametros.IDFilial != null)
            {
                var cidadeFilial = await new CidadeDAO(null).GetCidadeUFPorFilial(parametros.IDFilial.Value);
                var localFilial = await new LocalDAO(null).GetLocalDaFilialAsync(parametros.IDFilial.Value);
                destino = localFilial?.PontoLocalizacao ?? (cidadeFilial != null ? (await new CidadeDAO(null).GetAsync(cidadeFilial.IDCidade))?.PontoLocalizacao : null);
            }
            destino ??= await DCPontoLocalizacao.GetPontoFilialAsync();

            return new ResultadoPesquisaMapaBase
            {
                Kilometers = DCPontoLocalizacao.DistanciaKm(new PontoLocalizacao { Latitude = parametros.Latitude, Longitude = parametros.Longitude }, destino)
            };
        }
    }

    /// <summary>Cities (municipalities) by their IBGE code.</summary>
    public class MunicipioBO
    {
        private readonly CidadeDAO CidadeDAO;

        public MunicipioBO(ITransactionDB TransactionDB = null, Context context = null)
        {
            CidadeDAO = new CidadeDAO(TransactionDB);
        }

        public Task<Cidade> GetMunicipioByIbgeCodigo(int? codigoIbge)
        {
            return codigoIbge == null ? Task.FromResult<Cidade>(null) : CidadeDAO.GetPorCodigoAsync(codigoIbge.Value);
        }
    }

    /// <summary>The app's SQLite database (database.db) as seen by the order screens.</summary>
    public class DBSqlite
    {
        /// <summary>The database file's name.</summary>
        public string DBName => string.IsNullOrEmpty(MobileContext.Instance.databasePath) ? "database.db" : Path.GetFileName(MobileContext.Instance.databasePath);
    }

    /// <summary>Reads records of any entity type from the app's database.</summary>
    public class DBSqliteProvider
    {
        public DBSqliteProvider(Context context)
        {
        }

        public DBSqlite DBSqlite { get; } = new DBSqlite();

        /// <summary>
        /// The first record of the entity type (its [Table]) that the filter accepts; a record
        /// that lacks a member the filter reads is not accepted. Null when none.
        /// </summary>
        public async Task<object> SelectAsync(Type tipo, Func<dynamic, bool> filtro)
        {
            var tabela = tipo.GetCustomAttribute<TableAttribute>()?.Name ?? tipo.Name.ToUpperInvariant();
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null, true))
            {
                oSQL.SQL = "SELECT * FROM " + tabela;
                var abrir = typeof(ISQLQuery).GetMethod(nameof(ISQLQuery.OpenAsync)).MakeGenericMethod(tipo);
                var tarefa = (Task)abrir.Invoke(oSQL, new object[] { false });
                await tarefa;
                var registros = (IEnumerable)tarefa.GetType().GetProperty("Result").GetValue(tarefa);
                foreach (var registro in registros)
                {
                    try
                    {
                        if (filtro(registro))
                            return registro;
                    }
                    catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
                    {
                    }
                }
                return null;
            }
        }
    }
}
