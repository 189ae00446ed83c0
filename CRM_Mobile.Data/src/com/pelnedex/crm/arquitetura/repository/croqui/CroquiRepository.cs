using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.croqui;
using com.pelnedex.crm.domain.croqui;
using com.pelnedex.crm.domain.croquigrade;
using com.pelnedex.crm.domain.croquiponto;

namespace com.pelnedex.crm.arquitetura.repository.croqui
{
    /// <summary>
    /// Sketches (croquis) and their points. A sketch lives in the table the caller names
    /// (CROQUIAREA, CROQUIACESSO, PROPRIEDADE, OCORRENCIAIDENTIFICADA, TALHAO, TALHAOFISICO, ...),
    /// keyed by "ID" + table; its points live in the point table the caller names, keyed by "ID" +
    /// point table and pointing at the sketch through "ID" + sketch table.
    /// </summary>
    public class CroquiRepository : Repository, ICroquiRepository
    {
        private static CroquiRepository _Instance;
        public static CroquiRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CroquiRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The ids of a comma-separated list, as bound values and their placeholders.
        /// </summary>
        private static object[] Ids(string ids, out string marcadores)
        {
            var valores = (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                     .Select(s => (object)long.Parse(s.Trim().Trim('\''))).ToArray();
            marcadores = valores.Length == 0 ? "NULL" : string.Join(", ", valores.Select(v => "?"));
            return valores;
        }

        /// <summary>
        /// The points of the sketches of tableCroqui, in tablePonto; IDCROQUI is the sketch and
        /// IDCROQUIPONTO the point. ZINDEX and NOMEAREA let callers order overlapping areas.
        /// </summary>
        private static string SqlPontos(string tableCroqui, string tablePonto, string marcadores)
        {
            return "SELECT " + tablePonto + ".ID" + tableCroqui + " AS IDCROQUI, " + tablePonto + ".ID" + tablePonto + " AS IDCROQUIPONTO, "
                 + tablePonto + ".ID" + tablePonto + " AS IDCROQUIPONTOUNICO, "
                 + tablePonto + ".LATITUDE, " + tablePonto + ".LONGITUDE, " + tablePonto + ".ALTITUDE, " + tablePonto + ".ORDEM, "
                 + tablePonto + ".PONTOINICIO, " + tablePonto + ".DESCRICAO, 0 AS ZINDEX, '' AS NOMEAREA"
                 + " FROM " + tablePonto
                 + " WHERE " + tablePonto + ".ID" + tableCroqui + " IN (" + marcadores + ")";
        }

        public bool deleteCroqui(string tableCroqui, string tablePonto, long idCroqui)
        {
            BeginTransaction();
            try
            {
                Execute("DELETE FROM " + tablePonto + " WHERE ID" + tableCroqui + " = ?", idCroqui);
                if (Delete(tableCroqui, idCroqui) != 1)
                {
                    Rollback();
                    return false;
                }
                Commit();
                return true;
            }
            catch (Exception ex)
            {
                Rollback();
                DCUtils.EnviaInsights(ex, "deleteCroqui", null, null);
                return false;
            }
        }

        public bool deleteCroquiPonto(string tablePonto, long idPonto)
        {
            return Delete(tablePonto, idPonto) == 1;
        }

        private bool DeletePontos(string tablePonto, List<long> pontos)
        {
            if (pontos == null || pontos.Count == 0)
                return true;
            return Execute("DELETE FROM " + tablePonto + " WHERE ID" + tablePonto + " IN (" + string.Join(", ", pontos.Select(p => "?")) + ")",
                           pontos.Cast<object>().ToArray()) == pontos.Count;
        }

        public bool deleteCroquiPontoPropriedade(List<long> pontosPropriedade)
        {
            return DeletePontos("PROPRIEDADEPONTO", pontosPropriedade);
        }

        public bool deleteCroquiPontoFlorestal(List<long> list)
        {
            return DeletePontos("TALHAOFISICOCROQUIPONTO", list);
        }

        /// <summary>
        /// Creates the sketch row (under idCroqui when given, else a new id) and returns its id,
        /// or null when nothing was written.
        /// </summary>
        public long? insertCroqui(string tableCroqui, string descricao, long? idParceiro, long idUsuario, long? idCroqui = null)
        {
            long id = idCroqui ?? DralaTra.getInstance().getNextID(tableCroqui);
            return Insert("INSERT INTO " + tableCroqui + " (ID" + tableCroqui + ", DESCRICAO, IDPARCEIRO, IDUSUARIO, DATACADASTRO) VALUES (?, ?, ?, ?, ?)",
                          new object[] { id, descricao, idParceiro, idUsuario, DateTime.Now }) == 1 ? id : (long?)null;
        }

        public long? insertCroquiPonto(string tableCroqui, string tablePonto, string latitude, string longitude, string altitude, long idCroqui, decimal ordem, bool pontoInicio, string descricao)
        {
            long id = DralaTra.getInstance().getNextID(tablePonto);
            return Insert("INSERT INTO " + tablePonto + " (ID" + tablePonto + ", ID" + tableCroqui + ", LATITUDE, LONGITUDE, ALTITUDE, ORDEM, PONTOINICIO, DESCRICAO) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                          new object[] { id, idCroqui, latitude, longitude, altitude, ordem, pontoInicio, descricao }) == 1 ? id : (long?)null;
        }

        public long? insertCroquiGrade(long idCroquiArea, double rotacao, int deslocamentoGradeX, int deslocamentoGradeY, int largura, int altura)
        {
            long id = DralaTra.getInstance().getNextID("CROQUIGRADE");
            return Insert("INSERT INTO CROQUIGRADE (IDCROQUIGRADE, IDCROQUIAREA, ROTACAO, DESLOCAMENTOGRADEX, DESLOCAMENTOGRADEY, LARGURA, ALTURA) VALUES (?, ?, ?, ?, ?, ?, ?)",
                          new object[] { id, idCroquiArea, rotacao, deslocamentoGradeX, deslocamentoGradeY, largura, altura }) == 1 ? id : (long?)null;
        }

        public void updateCroqui(string tableCroqui, long? idParceiro, long idCroqui)
        {
            Execute("UPDATE " + tableCroqui + " SET IDPARCEIRO = ? WHERE ID" + tableCroqui + " = ?", idParceiro, idCroqui);
        }

        /// <summary>
        /// Sets the description of the given points. The table is the point table; a sketch table
        /// name is taken to its point table (name + "PONTO").
        /// </summary>
        public void updateCroquiPontoDescricao(string tableCroqui, string descricao, List<long> idsPonto)
        {
            if (idsPonto == null || idsPonto.Count == 0)
                return;
            string tablePonto = tableCroqui.EndsWith("PONTO") ? tableCroqui : tableCroqui + "PONTO";
            Execute("UPDATE " + tablePonto + " SET DESCRICAO = ? WHERE ID" + tablePonto + " IN (" + string.Join(", ", idsPonto.Select(p => "?")) + ")",
                    new object[] { descricao }.Concat(idsPonto.Cast<object>()).ToArray());
        }

        public void updateCroquiGrade(long idCroquiGrade, double rotacao, int deslocamentoGradeX, int deslocamentoGradeY, int largura, int altura)
        {
            Execute("UPDATE CROQUIGRADE SET ROTACAO = ?, DESLOCAMENTOGRADEX = ?, DESLOCAMENTOGRADEY = ?, LARGURA = ?, ALTURA = ? WHERE IDCROQUIGRADE = ?",
                    new object[] { rotacao, deslocamentoGradeX, deslocamentoGradeY, largura, altura, idCroquiGrade });
        }

        /// <summary>
        /// The sketches of table tableCroqui, of one partner (or all) and registered on or after
        /// data (or any date), with the partner's name and whether any point exists.
        /// </summary>
        private static string SqlCroquis(string tableCroqui, long? idParceiro, DateTime? data, List<object> parametros)
        {
            string sql = "SELECT C.ID" + tableCroqui + " AS IDCROQUIAREA, C.DESCRICAO, C.IDUSUARIO, C.DATACADASTRO, C.IDPARCEIRO, P.NOME,"
                       + " (SELECT MIN(PT.ID" + tableCroqui + ") FROM " + tableCroqui + "PONTO PT WHERE PT.ID" + tableCroqui + " = C.ID" + tableCroqui + ") AS CROQUIPONTO_IDCROQUIAREA"
                       + " FROM " + tableCroqui + " C LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = C.IDPARCEIRO WHERE 1 = 1 ";
            if (idParceiro != null)
            {
                sql += " AND C.IDPARCEIRO = ? ";
                parametros.Add(idParceiro.Value);
            }
            if (data != null)
            {
                sql += " AND DATE(C.DATACADASTRO) >= DATE(?) ";
                parametros.Add(data.Value.ToString("yyyy-MM-dd"));
            }
            return sql + " ORDER BY C.DATACADASTRO DESC";
        }

        public async Task<List<Croqui>> findCroquiArea(long? idParceiro, DateTime? data, int startRowIndex = 0, int maximumRows = 50)
        {
            var parametros = new List<object>();
            string sql = SqlCroquis("CROQUIAREA", idParceiro, data, parametros) + " LIMIT ?, ?";
            parametros.Add(startRowIndex);
            parametros.Add(maximumRows);
            return await SelectAsync<Croqui>(sql, parametros.ToArray()) ?? new List<Croqui>();
        }

        public List<Croqui> findCroquiAcesso(long? idParceiro, DateTime? data)
        {
            var parametros = new List<object>();
            return Select<Croqui>(SqlCroquis("CROQUIACESSO", idParceiro, data, parametros), parametros.ToArray()) ?? new List<Croqui>();
        }

        public List<CroquiPonto> findCroquiPonto(string tableCroqui, string tableCroquiPonto, string idsCroqui, string order = null)
        {
            object[] valores = Ids(idsCroqui, out string marcadores);
            // An order clause without a column (" ORDER BY DESC") falls back to the point order.
            string ordem = string.IsNullOrWhiteSpace(order) || order.Trim().Equals("ORDER BY DESC", StringComparison.OrdinalIgnoreCase)
                ? " ORDER BY " + tableCroquiPonto + ".ORDEM"
                : order;
            return Select<CroquiPonto>(SqlPontos(tableCroqui, tableCroquiPonto, marcadores) + ordem, valores) ?? new List<CroquiPonto>();
        }

        /// <summary>
        /// The points of the sub-areas (CROQUIAREAREGIAO) of the given area sketches, typed
        /// "SUBAREA".
        /// </summary>
        public List<CroquiPonto> findCroquiSubAreaPonto(string idsCroqui)
        {
            object[] valores = Ids(idsCroqui, out string marcadores);
            return Select<CroquiPonto>(@"SELECT PT.IDCROQUIAREAREGIAO AS IDCROQUI, PT.IDCROQUIAREAREGIAOPONTO AS IDCROQUIPONTO,
                                                PT.IDCROQUIAREAREGIAOPONTO AS IDCROQUIAREAREGIAOPONTO, PT.LATITUDE, PT.LONGITUDE, PT.ALTITUDE,
                                                PT.ORDEM, PT.PONTOINICIO, PT.DESCRICAO, 'SUBAREA' AS TYPE
                                           FROM CROQUIAREAREGIAOPONTO PT
                                          INNER JOIN CROQUIAREAREGIAO R ON R.IDCROQUIAREAREGIAO = PT.IDCROQUIAREAREGIAO
                                          WHERE R.IDCROQUIAREA IN (" + marcadores + @")
                                          ORDER BY PT.IDCROQUIAREAREGIAO, PT.ORDEM", valores) ?? new List<CroquiPonto>();
        }

        /// <summary>
        /// The area points of the sketches an input application was made on.
        /// </summary>
        public List<CroquiPonto> findCroquiInsumoPonto(string idsCroqui)
        {
            return findCroquiPonto("CROQUIAREA", "CROQUIAREAPONTO", idsCroqui, " ORDER BY CROQUIAREAPONTO.IDCROQUIAREA, CROQUIAREAPONTO.ORDEM");
        }

        /// <summary>
        /// The property's outline points, as sketch rows keyed by the property.
        /// </summary>
        public List<Croqui> findPontosAreaERotaPropriedade(long idPropriedade)
        {
            return Select<Croqui>(@"SELECT PT.IDPROPRIEDADE AS IDCROQUIAREA, PT.IDPROPRIEDADE, PT.IDPROPRIEDADEPONTO AS IDCROQUIPONTO,
                                           PT.IDPROPRIEDADEPONTO AS IDPROPRIEDADEPONTO, PT.LATITUDE, PT.LONGITUDE, PT.ALTITUDE,
                                           PT.ORDEM, PT.PONTOINICIO, PT.DESCRICAO
                                      FROM PROPRIEDADEPONTO PT
                                     WHERE PT.IDPROPRIEDADE = ?
                                     ORDER BY PT.ORDEM, PT.IDPROPRIEDADEPONTO", new object[] { idPropriedade }) ?? new List<Croqui>();
        }

        /// <summary>
        /// The order of the next point: one above the highest of the sketch, 1 for the first.
        /// </summary>
        public decimal findOrdem(string table, string field, long id)
        {
            return ExecuteScalar<decimal>("SELECT COALESCE(MAX(ORDEM), 0) + 1 FROM " + table + " WHERE " + field + " = ?", new object[] { id });
        }

        public CroquiPonto findUltimoPonto(string table, string field, long id)
        {
            return Select<CroquiPonto>("SELECT " + field + " AS IDCROQUI, ID" + table + " AS IDCROQUIPONTO, LATITUDE, LONGITUDE, ALTITUDE, ORDEM, PONTOINICIO, DESCRICAO"
                                     + " FROM " + table + " WHERE " + field + " = ? ORDER BY ORDEM DESC LIMIT 1", new object[] { id })?.FirstOrDefault();
        }

        public CroquiGrade findCroquiGrade(long idCroquiArea)
        {
            return Select<CroquiGrade>("SELECT IDCROQUIGRADE, ROTACAO, DESLOCAMENTOGRADEX, DESLOCAMENTOGRADEY, LARGURA, ALTURA FROM CROQUIGRADE WHERE IDCROQUIAREA = ?",
                                       new object[] { idCroquiArea })?.FirstOrDefault();
        }

        /// <summary>
        /// One central point a sketch: the mean of its points' coordinates.
        /// </summary>
        public async Task<List<CroquiPonto>> findCroquiAreaPontoCentralAsync(string strIdsCroqui)
        {
            object[] valores = Ids(strIdsCroqui, out string marcadores);
            return await SelectAsync<CroquiPonto>(@"SELECT IDCROQUIAREA AS IDCROQUI,
                                                           CAST(AVG(CAST(LATITUDE AS REAL)) AS TEXT) AS LATITUDE,
                                                           CAST(AVG(CAST(LONGITUDE AS REAL)) AS TEXT) AS LONGITUDE
                                                      FROM CROQUIAREAPONTO
                                                     WHERE IDCROQUIAREA IN (" + marcadores + @")
                                                     GROUP BY IDCROQUIAREA", valores) ?? new List<CroquiPonto>();
        }

        /// <summary>
        /// Stamps the property link with the sketch date (now), or clears it when the sketch was
        /// removed.
        /// </summary>
        public bool atualizarDataCroqui(long idVinculoImobiliario, bool reŒmover = false)
        {
            return Execute("UPDATE VINCULOIMOBILIARIO SET DATACADASTROCROQUI = ? WHERE IDVINCULOIMOBILIARIO = ?",
                           reŒmover ? (object)null : DateTime.Now, idVinculoImobiliario) == 1;
        }

        /// <summary>
        /// The points of a cultivation plan's plot (TALHAO), in order.
        /// </summary>
        public List<CroquiPonto> findCroquiPontoDoPlanoCultivo(long value)
        {
            return Select<CroquiPonto>(@"SELECT IDTALHAO AS IDCROQUI, IDTALHAO, IDTALHAOPONTO AS IDCROQUIPONTO, IDTALHAOPONTO,
                                                LATITUDE, LONGITUDE, ALTITUDE, ORDEM, PONTOINICIO, DESCRICAO
                                           FROM TALHAOPONTO
                                          WHERE IDTALHAO = ?
                                          ORDER BY ORDEM", new object[] { value }) ?? new List<CroquiPonto>();
        }
    }
}
