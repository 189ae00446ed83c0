using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.obracroqui;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.obra
{
    /// <summary>
    /// Points of the sketch areas of a construction work (OBRACROQUIPONTO); the points of one area
    /// share its NOMEAREA.
    /// </summary>
    public class ObraCroquiPontoRepository : Repository
    {
        private static ObraCroquiPontoRepository _Instance;
        public static ObraCroquiPontoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ObraCroquiPontoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// An id of -1 marks a new point: it gets the next id of OBRACROQUIPONTO, kept on the
        /// object. True only when exactly one row was written.
        /// </summary>
        public bool Salvar(ObraCroquiPonto ponto)
        {
            if (ponto.idObraCroquiPonto == -1)
            {
                ponto.idObraCroquiPonto = DralaTra.getInstance().getNextID("OBRACROQUIPONTO");
                return Insert(@"INSERT INTO OBRACROQUIPONTO (IDOBRACROQUIPONTO, IDOBRA, LATITUDE, LONGITUDE, ALTITUDE, DESCRICAO, ORDEM, DATACADASTRO,
                                                             PONTOINICIO, ZINDEX, TIPO, AREA, ALQUEIRE, NOMEAREA)
                                VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                              new object[] { ponto.idObraCroquiPonto, ponto.idObra, ponto.latitude, ponto.longitude, ponto.altitude, ponto.descricao, ponto.ordem,
                                             ponto.dataCadastro, ponto.pontoInicio, ponto.zIndex, ponto.tipo, ponto.area, ponto.alqueire, ponto.nomeArea }) == 1;
            }

            return Execute(@"UPDATE OBRACROQUIPONTO SET IDOBRA = ?, LATITUDE = ?, LONGITUDE = ?, ALTITUDE = ?, DESCRICAO = ?, ORDEM = ?, PONTOINICIO = ?,
                                                        ZINDEX = ?, TIPO = ?, AREA = ?, ALQUEIRE = ?, NOMEAREA = ?
                              WHERE IDOBRACROQUIPONTO = ?",
                           new object[] { ponto.idObra, ponto.latitude, ponto.longitude, ponto.altitude, ponto.descricao, ponto.ordem, ponto.pontoInicio,
                                          ponto.zIndex, ponto.tipo, ponto.area, ponto.alqueire, ponto.nomeArea, ponto.idObraCroquiPonto }) == 1;
        }

        /// <summary>
        /// Sets the description of every point of one area of the work; true when the area has
        /// points.
        /// </summary>
        public Task<bool> SalvarDescricao(long idObra, string nomeArea, string descricao)
        {
            return Task.Run(() => Execute("UPDATE OBRACROQUIPONTO SET DESCRICAO = ? WHERE IDOBRA = ? AND NOMEAREA = ?",
                                          new object[] { descricao, idObra, nomeArea }) > 0);
        }

        /// <summary>
        /// The points of one area of the work in drawing order.
        /// </summary>
        public async Task<List<ObraCroquiPonto>> GetObraCroquiPontosPorNomeArea(long idObra, string nomeArea)
        {
            return await SelectAsync<ObraCroquiPonto>(@"SELECT IDOBRACROQUIPONTO, IDOBRA, LATITUDE, LONGITUDE, ALTITUDE, DESCRICAO, ORDEM, DATACADASTRO,
                                                               PONTOINICIO, ZINDEX, TIPO, AREA, ALQUEIRE, NOMEAREA
                                                          FROM OBRACROQUIPONTO
                                                         WHERE IDOBRA = ? AND NOMEAREA = ?", new object[] { idObra, nomeArea }, "ORDER BY ORDEM")
                   ?? new List<ObraCroquiPonto>();
        }

        /// <summary>
        /// The points of the work, of one area or (nomeArea null) of every area, by area and
        /// drawing order.
        /// </summary>
        public async Task<List<ObraCroquiPonto>> GetObraCroquiPontos(long idObra, string nomeArea)
        {
            if (nomeArea != null)
                return await GetObraCroquiPontosPorNomeArea(idObra, nomeArea);

            return await SelectAsync<ObraCroquiPonto>(@"SELECT IDOBRACROQUIPONTO, IDOBRA, LATITUDE, LONGITUDE, ALTITUDE, DESCRICAO, ORDEM, DATACADASTRO,
                                                               PONTOINICIO, ZINDEX, TIPO, AREA, ALQUEIRE, NOMEAREA
                                                          FROM OBRACROQUIPONTO
                                                         WHERE IDOBRA = ?", new object[] { idObra }, "ORDER BY NOMEAREA, ORDEM")
                   ?? new List<ObraCroquiPonto>();
        }

        /// <summary>
        /// The order the next point of the area takes: one after its last point (1 for an area
        /// with no points yet).
        /// </summary>
        public decimal GetObraCroquiPontoOrdem(long idObra, string nomeArea)
        {
            return ExecuteScalar<decimal>("SELECT COALESCE(MAX(ORDEM), 0) + 1 FROM OBRACROQUIPONTO WHERE IDOBRA = ? AND NOMEAREA = ?",
                                          new object[] { idObra, nomeArea });
        }

        public bool Excluir(long idObraCroquiPonto)
        {
            return Delete("OBRACROQUIPONTO", "IDOBRACROQUIPONTO", idObraCroquiPonto);
        }
    
        /// <summary>
        /// Whether the area of the work already has a collected point.
        /// </summary>
        public bool ExisteObraCroquiPontoPorNomeArea(long idObra, string nomeArea)
        {
            return ExecuteScalar<long>("SELECT COUNT(*) FROM OBRACROQUIPONTO WHERE IDOBRA = ? AND NOMEAREA = ?",
                                       new object[] { idObra, nomeArea }) > 0;
        }
    }
}
