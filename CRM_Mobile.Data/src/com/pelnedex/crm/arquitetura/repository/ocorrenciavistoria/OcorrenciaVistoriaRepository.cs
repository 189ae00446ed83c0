/*
 * Reads and writes field-inspection and occurrence events (tables OCORRENCIAIDENTIFICADA and
 * VISTORIA) and their images, running SQL through the Repository base helpers ExecuteScalar,
 * Select, Insert and Execute. ProdutividadeProdutorCalculo builds a yield summary from three
 * sources: planted area from GetAreaPlantioProdutor, the newest-first events from
 * GetEventosDeVistoriaOcorrencia, and a fallback expected yield from
 * findProdutividadeDoPlanoInsumo, which can fall back to findProdutividadeDoPlanoCultivo.
 * Throughout, -1 is the "not given" value for an id. Depending on the query, -1 means either "any
 * value" or "column IS NULL". The image methods pick table and column names from the event type.
 * The update, delete and reorder methods only accept a type string made of letters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts.ocorrenciavistoria;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.ocorrenciavistoria;
using com.pelnedex.crm.domain.ocorrenciavistoriaimagem;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.ocorrenciavistoria
{
    /// <summary>
    /// Reached through the shared Instance rather than constructed by callers.
    /// </summary>
    public class OcorrenciaVistoriaRepository : Repository, IOcorrenciaVistoriaRepository
    {
        static OcorrenciaVistoriaRepository _Instance;
        /// <summary>
        /// Created on the first read and then reused by every later read.
        /// </summary>
        public static OcorrenciaVistoriaRepository Instance
        {
            get
            {
                if (_Instance == null) { _Instance = new OcorrenciaVistoriaRepository(); }
                return OcorrenciaVistoriaRepository._Instance;
            }
        }

        /// <summary>
        /// Returns an OcorrenciaVistoria used only as a result carrier. An id of -1 means no filter
        /// for that level. IDSafra and IDTalhao must be non-null, because the helpers read their
        /// .Value.
        /// </summary>
        public OcorrenciaVistoria ProdutividadeProdutorCalculo(long IDParceiro, long IDSafra, long? IDVinculoImobiliario, long? IDTalhao, DCEnums.TipoEventoOcorrenciaVistoria Tipo, long IDOcorrenciaVistoria, decimal ProdutividadeTela, decimal AreaTela, decimal percPerda, long idtalhaoFisico, long idvariedade)
        {
            // The yield typed on screen is the first candidate. The steps below replace it only
            // while it is null or 0.
            decimal? produtividadeProdutor = ProdutividadeTela, produtividadeAnterior = 0, produtividadePrevista = null;
            // The first call is narrowed to the variety. The second passes -1, which drops the
            // variety clause, so areaPlantioTotal sums every variety.
            decimal areaPlantio = this.GetAreaPlantioProdutor(IDParceiro, IDSafra, IDVinculoImobiliario, IDTalhao, idtalhaoFisico, idvariedade), areaPlantioTotal = this.GetAreaPlantioProdutor(IDParceiro, IDSafra, IDVinculoImobiliario, IDTalhao, idtalhaoFisico, -1);
            List <OcorrenciaVistoria> ovs = GetEventosDeVistoriaOcorrencia(IDSafra, IDParceiro, IDVinculoImobiliario, IDTalhao, idtalhaoFisico, idvariedade);
            int quantidade = ovs.Count;
            if (quantidade > 0)
            {
                // Stored events are consulted only when no yield was typed. A typed yield keeps
                // produtividadeAnterior at 0 and produtividadePrevista null.
                if (produtividadeProdutor == null || produtividadeProdutor == 0)
                {
                    produtividadeProdutor = 0;
                    // A null link also enters here, since null != -1. It then matches events whose
                    // link is null.
                    if (IDVinculoImobiliario != -1)
                    {
                        produtividadeProdutor = ovs.Where(w => w.IDVinculoImobiliario == IDVinculoImobiliario).Select(s => s.ProdutividadeProdutor).FirstOrDefault();
                        // The area comes from the newest event overall, not from the event matched
                        // above. The .Value throws if that event's area is null.
                        areaPlantio = ovs.FirstOrDefault().Area.Value;
                    }
                    // ovs is ordered by DATACADASTRO DESC, so the first element is the newest
                    // event. A missing ProdutividadeProdutor counts as 0.
                    produtividadePrevista = ovs.FirstOrDefault().ProdutividadePrevista;
                    produtividadeAnterior = ovs.FirstOrDefault().ProdutividadeProdutor.GetValueOrDefault();
                }
            }
            // Still nothing from the events, so the input-plan average is used. It also becomes
            // the expected yield unless an event already supplied one.
            if (produtividadeProdutor == null || produtividadeProdutor == 0)
            {
                produtividadeProdutor = findProdutividadeDoPlanoInsumo(IDSafra, IDParceiro, IDVinculoImobiliario, IDTalhao, idtalhaoFisico, idvariedade);
                produtividadePrevista = (produtividadePrevista == null) ? produtividadeProdutor : produtividadePrevista;
            }

            // No source produced a yield, so the screen values are used for yield, previous yield
            // and area.
            if (produtividadeProdutor == null)
            {
                produtividadeProdutor = ProdutividadeTela;
                produtividadeAnterior = ProdutividadeTela;
                areaPlantio = AreaTela;
            }

            // A zero area from the database gives way to a positive screen area.
            if (areaPlantio == 0 && AreaTela > 0)
            {
                areaPlantio = AreaTela;
            }

            // Example: screen yield 0, produtividadeProdutor 60 and percPerda 20 give 60 * (100 -
            // 20) / 100 = 48. The loss is applied only when the screen yield is 0.
            decimal produtividadeCalculada = (ProdutividadeTela > 0) ? ProdutividadeTela : (decimal)produtividadeProdutor, areaTotal;
            if (ProdutividadeTela == 0 && percPerda > 0)
            {
                produtividadeCalculada = produtividadeCalculada * ((100 - percPerda) / 100);                        
            }

            // Despite its name, areaTotal holds production (yield times area). For example, 48 *
            // 10 = 480, and the loop below adds other pairs on top.
            areaTotal = produtividadeCalculada * areaPlantio;
            // Holds the (link, field) pairs already counted, as strings, so that each pair adds
            // its production once. It is seeded with the current pair so this pair's own events
            // are not added again. A -1 field becomes "", which is also what a null IDTalhao turns
            // into through ToString.
            var cruzados = new List<System.Tuple<string, string>>();
            if (IDVinculoImobiliario.HasValue && IDVinculoImobiliario.Value != -1)
            {
                cruzados.Add(new Tuple<string, string>(IDVinculoImobiliario.ToString(), (IDTalhao == -1) ? "" : IDTalhao.ToString()));
            }

            decimal areaCruzada = (IDVinculoImobiliario != -1) ? areaPlantio : 0;
            foreach (var _ov in ovs)
            {
                // With no link filter, only events without a field are counted.
                if (IDVinculoImobiliario == -1 && _ov.IDTalhao != null) { continue; }
                // Because ovs is newest first, the newest event of each pair is the one counted,
                // and older ones are skipped.
                if (cruzados.Any(t => t.Item1 == _ov.IDVinculoImobiliario.ToString() && t.Item2 == _ov.IDTalhao.ToString())) { continue; }
                // A missing yield counts as 0; the cast throws if the event's area is null.
                areaTotal += _ov.ProdutividadeProdutor.GetValueOrDefault() * (decimal)_ov.Area;
                areaCruzada += (decimal)_ov.Area;
                cruzados.Add(new Tuple<string, string>((_ov.IDVinculoImobiliario).ToString(), (_ov.IDTalhao).ToString()));
            }
            // ProdutividadeAtual is the expected yield, or 0 when none was found. Area is the
            // variety area and AreaPlantio the all-variety area.
            return new OcorrenciaVistoria
                { ProdutividadeProdutor = produtividadeProdutor,
                    ProdutividadeCalculada = produtividadeCalculada,
                    ProdutividadeAtual = produtividadePrevista.GetValueOrDefault(),
                    ProdutividadeAnterior = produtividadeAnterior,
                    ProdutividadeTotal = areaTotal,
                    Area = areaPlantio,
                    AreaPlantio = areaPlantioTotal,                    
                    VariacaoProdutividade = percPerda
                };
            }

        /// <summary>
        /// Sums AREA of type-1 PLANTIOCOLHEITA rows for the partner's service records. A -1 safra
        /// or link matches any value. A -1 field or physical field matches only NULL in that
        /// column.
        /// </summary>
        public decimal GetAreaPlantioProdutor(long IDParceiro, long? IDSafra, long? IDVinculoImobiliario, long? IDTalhao, long IDTalhaoFisico, long IDVariedade)
        {
            decimal AREA = 0;
            // COALESCE gives 0 rather than NULL when no row matches. With IDVariedade -1 the
            // variety clause is left out, so the sum covers all varieties.
            AREA = ExecuteScalar<decimal>(@"SELECT COALESCE(SUM(COALESCE(AREA,0)),0) AS AREA
                                   FROM PLANTIOCOLHEITA PC
                                  INNER JOIN ATENDIMENTO A  ON (A.IDATENDIMENTO = PC.IDATENDIMENTO)
                                  WHERE IDPARCEIRO = ? AND TIPO = 1
                                    AND (? = -1 OR IDSAFRA = ?)
                                    AND (? = -1 OR IDVINCULOIMOBILIARIO = ?)
                                    AND ((? = -1 AND IDTALHAO is NULL) OR IDTALHAO = ?)
                                    AND ((? = -1 AND IDTALHAOFISICO IS NULL) OR ? = IDTALHAOFISICO)
                                    " + ((IDVariedade == -1) ? "" : " AND ((? = -1 AND IDVARIEDADE IS NULL) OR ? = IDVARIEDADE)"),
                                 new object[] { IDParceiro, IDSafra.Value, IDSafra.Value, IDVinculoImobiliario, IDVinculoImobiliario, IDTalhao.Value, IDTalhao.Value, IDTalhaoFisico, IDTalhaoFisico, IDVariedade, IDVariedade });
            // Only a positive sum is returned directly. A zero sum falls through to the field's
            // own area.
            if (AREA > 0) { return AREA; }
            // A null IDTalhao never reaches this point, because the query's parameters already
            // read IDTalhao.Value.
            if (IDTalhao != -1)
            {
                AREA = ExecuteScalar<decimal>(@"SELECT COALESCE(AREA, 0) AS AREA FROM TALHAO WHERE IDTALHAO = ?", new object[] { IDTalhao.Value });
                return AREA;
            }
            // No rows and no field, so there is no area to report.
            return 0;
        }

        /// <summary>
        /// Merges occurrences (TIPO 'O') and inspections (TIPO 'V') into one list, newest
        /// DATACADASTRO first. With ultimo, only the newest row is kept. The safra must match
        /// exactly, a -1 link matches any link, and -1 for field, physical field or variety matches
        /// only NULL. Occurrence AREA is coalesced to 0, but inspection AREA can come back null.
        /// </summary>
        public List<OcorrenciaVistoria> GetEventosDeVistoriaOcorrencia(long? IDSafra,long IDParceiro, long? IDVinculoImobiliario, long? IDTalhao, long IDTalhaoFisico, long IDVariedade, bool ultimo = false)
        {
            // The parameter array follows the placeholders in order: nine values for each
            // subquery, then the partner twice.
            return Select<OcorrenciaVistoria>(@"SELECT DISTINCT EV.* FROM (SELECT 'O' AS TIPO,
                                                          IDOCORRENCIAIDENTIFICADA AS ID,
                                                          IDSAFRA,
                                                          IDVINCULOIMOBILIARIO,
                                                          IDTALHAO,
                                                          PRODUTIVIDADEDOPRODUTOR,
                                                          PERCENTUALDEPERDA,
                                                          PRODUTIVIDADEPREVISTA,
                                                          PRODUTIVIDADEANTERIOR,
                                                          DATACADASTRO,
                                                          IDATENDIMENTO,
                                                          COALESCE(AREA, 0) AS AREA
                                                     FROM OCORRENCIAIDENTIFICADA
                                                    WHERE DATACADASTRO IS NOT NULL
                                                      AND IDSAFRA = ?
                                                      AND (? = -1 OR IDVINCULOIMOBILIARIO = ?)
                                                      AND ((? = -1 AND IDTALHAO IS NULL) OR IDTALHAO = ?)
                                                      AND ((? = -1 AND IDTALHAOFISICO IS NULL) OR ? = IDTALHAOFISICO)
                                                      AND ((? = -1 AND IDVARIEDADE IS NULL) OR ? = IDVARIEDADE)
                                                   UNION
                                                   SELECT 'V' AS TIPO,
                                                          IDVISTORIA AS ID,
                                                          IDSAFRA,
                                                          IDVINCULOIMOBILIARIO,
                                                          IDTALHAO,
                                                          PRODUTIVIDADEDOPRODUTOR,
                                                          PERCENTUALDEPERDA,
                                                          PRODUTIVIDADEPREVISTA,
                                                          PRODUTIVIDADEANTERIOR,
                                                          DATACADASTRO,
                                                          IDATENDIMENTO,
                                                          AREA
                                                     FROM VISTORIA
                                                    WHERE DATACADASTRO IS NOT NULL
                                                      AND IDSAFRA = ?
                                                      AND (? = -1 OR IDVINCULOIMOBILIARIO = ?)
                                                      AND ((? = -1 AND IDTALHAO IS NULL) OR IDTALHAO = ?)
                                                      AND ((? = -1 AND IDTALHAOFISICO IS NULL) OR ? = IDTALHAOFISICO)
                                                      AND ((? = -1 AND IDVARIEDADE IS NULL) OR ? = IDVARIEDADE) ) EV
                                            INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = EV.IDATENDIMENTO
                                            WHERE (A.IDPARCEIRO = ? OR ? IS NULL)",
                                 new Object[] { IDSafra.Value, IDVinculoImobiliario, IDVinculoImobiliario, IDTalhao.Value, IDTalhao.Value, IDTalhaoFisico, IDTalhaoFisico, IDVariedade, IDVariedade, IDSafra.Value, IDVinculoImobiliario, IDVinculoImobiliario, IDTalhao.Value, IDTalhao.Value, IDTalhaoFisico, IDTalhaoFisico, IDVariedade, IDVariedade, IDParceiro, IDParceiro },
                                 string.Format("ORDER BY DATACADASTRO DESC  {0}", ((ultimo) ? "LIMIT 1" : string.Empty)));
        }

        /// <summary>
        /// Area-weighted expected yield, computed as SUM(area*yield)/SUM(area). Example: rows (10
        /// ha, 50) and (30 ha, 70) give (500 + 2100) / 40 = 65. Here a null or -1 id filters on IS
        /// NULL instead of matching any value.
        /// </summary>
        public decimal? findProdutividadeDoPlanoInsumo(long? idSafra, long? idParceiro, long? idVinculoImobiliario, long? idTalhao, long idtalhaoFisico, long idvariedade)
        {
            List<Item> items;
            var w = "";
            // The filters below add their values in the same order as their "?" placeholders,
            // after partner and safra.
            var parametros = new List<object> { idParceiro, idSafra };
                if (idVinculoImobiliario != null  && idVinculoImobiliario != -1) { 
                    w = w + " AND IDVINCULOIMOBILIARIO = ?"; 
                    parametros.Add(idVinculoImobiliario);
                } else
                {
                    w = w + " AND IDVINCULOIMOBILIARIO IS NULL";
                }

                if (idTalhao != -1)
                {
                    w = w + " AND IDTALHAO = ?";
                    parametros.Add(idTalhao);
                }
                else
                    w = w + " AND IDTALHAO IS NULL";
                

                if (idtalhaoFisico != -1)
                {
                    w = w + " AND IDTALHAOFISICO = ?";
                    parametros.Add(idtalhaoFisico);
                }
                else
                    w = w + " AND IDTALHAOFISICO IS NULL";


                if (idvariedade != -1)
                {
                    w = w + " AND IDVARIEDADE = ?";
                    parametros.Add(idvariedade);
                }
                else
                    w = w + " AND IDVARIEDADE IS NULL";
                
                // A null area adds 0 to the numerator but 1 to the denominator. The CAST to DOUBLE
                // keeps the division from being integer division.
                var sql = @"SELECT CAST(SUM(COALESCE(PC.AREA * PC.PRODUTIVIDADEPREVISTA, 0)) AS DOUBLE) / SUM(COALESCE(PC.AREA,1)) AS VALOR
                             FROM PLANTIOCOLHEITA PC
                            INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PC.IDATENDIMENTO
                            WHERE A.IDPARCEIRO = ?
                              AND PC.IDSAFRA = ?
                              AND PC.TIPO = 1 " + w;

                items = Select<Item>(sql, parametros.ToArray());
                // An aggregate without GROUP BY yields one row even when nothing matches, with a
                // null VALOR. In that case a given field falls back to its planned yield.
                if (items.Count != 0 && items.FirstOrDefault().valor != null) { return items.FirstOrDefault().valor; }
                else if (idTalhao != -1) { return findProdutividadeDoPlanoCultivo(idTalhao.Value); }              
            
            // Collects the link ids whose input plans are averaged below. A specific link given by
            // the caller is added here.
            var cruzados = new List<decimal>();
            if (items == null)
            {
                foreach (Item item in items)
                {
                    if (item.id != 0) { cruzados.Add(Convert.ToInt32(item.id)); }
                }
            }
            else if (idVinculoImobiliario != null && idVinculoImobiliario != -1) { cruzados.Add((decimal)idVinculoImobiliario.Value); }
            // With no link ids, the average covers all of the partner's input plans in the safra.
            // Clearing w leaves no extra filter.
            if (cruzados.Count == 0)
                {
                    w = "";
                    sql = @"SELECT CAST(SUM(COALESCE(AREA * PRODUTIVIDADEPREVISTA, 0)) AS DOUBLE) / SUM(COALESCE(AREA,1)) AS VALOR
                          FROM PLANODEINSUMO PI
                         INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PI.IDATENDIMENTO
                         WHERE A.IDPARCEIRO = ? 
                           AND PI.IDSAFRA = ? "
                                         + w;

                    items = Select<Item>(sql, new object[] { idParceiro,
                                                 idSafra
                            });
                    if (items.Count > 0) { return items.FirstOrDefault().valor; }
                }
                
            decimal? valor = null;

            // Each link gets its own weighted average. Results other than 0 are summed, so with
            // one link the value is that link's average. valor stays null until a result is added.
            foreach (decimal c in cruzados)
            {
                long id = (long)c;
                w = " AND IDVINCULOIMOBILIARIO = ?";
                sql = @"SELECT CAST(SUM(COALESCE(AREA * PRODUTIVIDADEPREVISTA, 0)) AS DOUBLE) / SUM(COALESCE(AREA,1)) AS VALOR
                          FROM PLANODEINSUMO PI
                         INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PI.IDATENDIMENTO
                         WHERE A.IDPARCEIRO = ? 
                           AND PI.IDSAFRA = ? "
                                         + w;
                
                items = Select<Item>(sql, new object[] { idParceiro,
                                                 idSafra,
                                                 id
                    });
                decimal? ret = items.FirstOrDefault().valor;
                if (ret != 0) { valor = (valor == null ? 0 : valor) + items.FirstOrDefault().valor; }
            }
            return valor;
        }

        /// <summary>
        /// Reads the expected yield stored on the field itself.
        /// </summary>
        public decimal? findProdutividadeDoPlanoCultivo(long idTalhao)
        {
            return ExecuteScalar<decimal>(@"SELECT PRODUTIVIDADEPREVISTA FROM TALHAO WHERE IDTALHAO = ?", new object[] { idTalhao });
        }

        /// <summary>
        /// OCORRENCIA_IDENTIFICADA reads OCORRENCIAIMAGEM joined to OCORRENCIAIDENTIFICADA, and any
        /// other type reads VISTORIAIMAGEM joined to VISTORIA. Only inspection images select
        /// OBSERVACAO. Images of an inactive safra are excluded, while a null ATIVO counts as
        /// active. A missing name becomes "ID(" + id + ")", for example ID(15).
        /// </summary>
        public List<OcorrenciaVistoriaImagem> GetImagensSafra(DCEnums.TipoEventoOcorrenciaVistoria TipoEvento, long? IDOcorrenciaVistoria)
        {
            var sql = string.Format(@"SELECT OI.ID{0}IMAGEM, 
                                                                                                                OI.ID{1}, OI.IMAGEM, 
                                                                                                                COALESCE(OI.IMAGEMNOME, 'ID'||'('||OI.ID{0}IMAGEM||')') AS IMAGEMNOME,
                                                                                                                {2}
                                                                                                                ORDEM
                                                                                                           FROM {0}IMAGEM OI
                                                                                                          INNER JOIN {1} ON {1}.ID{1} = OI.ID{1}
                                                                                                          INNER JOIN SAFRA ON (SAFRA.IDSAFRA = {1}.IDSAFRA) 
                                                                                                          WHERE {1}.ID{1} = ? AND (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL)", 
                                                                                                          (TipoEvento.Equals(DCEnums.TipoEventoOcorrenciaVistoria.OCORRENCIA_IDENTIFICADA) ? "OCORRENCIA" : "VISTORIA"), 
                                                                                                          (TipoEvento.Equals(DCEnums.TipoEventoOcorrenciaVistoria.OCORRENCIA_IDENTIFICADA) ? "OCORRENCIAIDENTIFICADA" : "VISTORIA"),
                                                                                                          (TipoEvento.Equals(DCEnums.TipoEventoOcorrenciaVistoria.OCORRENCIA_IDENTIFICADA) ? "" : "OI.OBSERVACAO,")).ToString();
                                                                                                          var retorno = Select<OcorrenciaVistoriaImagem>(sql, new object[] { IDOcorrenciaVistoria },
                  string.Format("ORDER BY ORDEM, OI.ID{0}IMAGEM", (TipoEvento.Equals(DCEnums.TipoEventoOcorrenciaVistoria.OCORRENCIA_IDENTIFICADA) ? "OCORRENCIA" : "VISTORIA")));

            // More than one image at ORDEM 0 means the order was never set. The list is renumbered
            // 0..n-1 in its sorted order, e.g. [0,0,1] becomes [0,1,2], and each image is flagged
            // alteradoOrdem. The change is made in memory only.
            if (retorno.Count(s => s.ordem == 0) > 1)
            {
                var ordem = 0;
                for (int i = 0; i < retorno.Count; i++)
                {
                    retorno[i].ordem = ordem++;
                    retorno[i].alteradoOrdem = true;
                }
            }

            return retorno;
        }
        /// <summary>
        /// Only VISTORIA and OCORRENCIA_IDENTIFICADA fill the parameters with a new id from
        /// getNextID for the matching image table. Because &amp;&amp; short-circuits, Insert runs
        /// only when entity.novo is true; otherwise the method returns false.
        /// </summary>
        public bool SalvarImagem(OcorrenciaVistoriaImagem entity, DCEnums.TipoEventoOcorrenciaVistoria TipoEvento) {

            var paramsList = new Object[] { } ;

            var tipo = "";

            if (TipoEvento.Equals(DCEnums.TipoEventoOcorrenciaVistoria.VISTORIA) || TipoEvento.Equals(DCEnums.TipoEventoOcorrenciaVistoria.OCORRENCIA_IDENTIFICADA)) {
                tipo = TipoEvento.Equals(DCEnums.TipoEventoOcorrenciaVistoria.OCORRENCIA_IDENTIFICADA) ? "OCORRENCIA" : "VISTORIA";
                long id = com.pelnedex.crm.arquitetura.cm.geral.DralaTra.getInstance().getNextID(string.Format("{0}IMAGEM", tipo));
                // For an occurrence, idVistoria holds the occurrence's id. OBSERVACAO is written
                // as an empty string rather than NULL.
                if (entity.observacao == null) { entity.observacao = string.Empty;  } 
                paramsList = new Object[] { id, entity.idVistoria, entity.imagem, entity.imagemNome, entity.observacao, entity.ordem };
            }

            // Occurrences use OCORRENCIAIMAGEM, IDOCORRENCIAIMAGEM and IDOCORRENCIAIDENTIFICADA.
            // Inspections use VISTORIAIMAGEM, IDVISTORIAIMAGEM and IDVISTORIA. The column order
            // matches paramsList.
            var nameTable = string.Format("{0}IMAGEM", tipo);
            var columnName = string.Format("ID{0}", nameTable);
            var columnNameRelation = string.Format("ID{0}", (tipo.Equals("OCORRENCIA") ? "OCORRENCIAIDENTIFICADA" : "VISTORIA"));

            return entity.novo && Insert( string.Format("INSERT INTO {0} ({1}, {2}, IMAGEM, IMAGEMNOME, OBSERVACAO, ORDEM) VALUES (?, ?, ?, ?, ?, ?)", nameTable, columnName, columnNameRelation) , paramsList, true, true) > 0;
        }

        /// <summary>
        /// _tipo is the table prefix, such as OCORRENCIA or VISTORIA, and is placed into the SQL
        /// text. A null image or a rejected prefix returns 0 without running SQL. OBSERVACAO is
        /// overwritten as well, with "" when no value is passed.
        /// </summary>
        public int updateOcorrenciaVistoriaImagem(long idOcorrenciaVistoriaImagem, byte[] imagem, int ordem, string _tipo, string observacaoValor = "") {

            var paramsList = new Object[] { imagem, observacaoValor, ordem, idOcorrenciaVistoriaImagem };

            var nameTable = string.Format("{0}IMAGEM", _tipo);
            var columnName = string.Format("ID{0}", nameTable);

            if (imagem == null) { return 0 ; }
            if (!TipoImagemValido(_tipo)) { return 0; }

            return Execute(string.Format("UPDATE {0} SET IMAGEM = ?, OBSERVACAO = ?, ORDEM = ? WHERE {1} = ?", nameTable, columnName), paramsList, true);
        }

        /// <summary>
        /// Deletes one image row by its id in the table named by the prefix. A rejected prefix
        /// returns 0 without running SQL.
        /// </summary>
        public int deleteOcorrenciaVistoriaImagem(long idOcorrenciaVistoriaImagem, string _tipo) {
            if (!TipoImagemValido(_tipo)) { return 0; }
            var nameTable = string.Format("{0}IMAGEM", _tipo);
            var columnName = string.Format("ID{0}", nameTable);

            var paramsList = new Object[] { idOcorrenciaVistoriaImagem };
            return Execute(string.Format("DELETE FROM {0} WHERE {1} = ?", nameTable, columnName), paramsList, true); 
        }

        /// <summary>
        /// Changes only ORDEM, leaving the image bytes and OBSERVACAO as they are.
        /// </summary>
        public int updateOcorrenciaVistoriaOrdem(long idOcorrenciaVistoriaImagem, int ordem, string _tipo) {

            if (!TipoImagemValido(_tipo)) { return 0; }
            var paramsList = new Object[] { ordem, idOcorrenciaVistoriaImagem };
            var nameTable = string.Format("{0}IMAGEM", _tipo);
            var columnName = string.Format("ID{0}", nameTable);

            return Execute(string.Format("UPDATE {0} SET ORDEM = ? WHERE {1} = ?", nameTable, columnName), paramsList, true);

        }

        /// <summary>
        /// The prefix becomes part of a table name instead of a bound parameter, so only a
        /// non-empty string made entirely of letters (char.IsLetter) is accepted.
        /// </summary>
        private static bool TipoImagemValido(string _tipo) {
            return !string.IsNullOrEmpty(_tipo) && _tipo.All(char.IsLetter);
        }
    }
}
