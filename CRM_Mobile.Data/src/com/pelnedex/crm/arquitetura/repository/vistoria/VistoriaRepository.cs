/*
 * Reads and writes VISTORIA rows for the mobile app. It lists and loads them with joined lookup
 * descriptions, inserts or updates them, and deletes them with their child rows in one
 * transaction. It also looks up harvest forecasts, planting dates and the last germination value.
 * Every query goes through the inherited Select, Insert, Execute, ExecuteScalar and Delete helpers
 * with positional ? parameters, so each values array must follow placeholder order exactly. The
 * listing is scoped by the branch and user from MobileContext, by a location subquery taken from
 * an enum attribute, and by a visibility fragment from ConfiguracaoRepository. Productivity
 * calculation is handed to OcorrenciaVistoriaRepository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.ocorrenciavistoria;
using com.pelnedex.crm.contracts.vistoria;
using com.pelnedex.crm.domain.ocorrenciavistoria;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.vistoria;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;

namespace com.pelnedex.crm.arquitetura.repository.vistoria
{
    /// <summary>
    /// Reads and writes VISTORIA rows for the current user and branch. New ids come from
    /// DralaTra.
    /// </summary>
    public class VistoriaRepository : Repository, IVistoriaRepository
    {
        #region instance

        /// <summary>
        /// Backing field for the shared instance, filled on the first read of Instance.
        /// </summary>
        static VistoriaRepository _Instance;
        public static VistoriaRepository Instance
        {
            get
            {
                // Creates the repository on first access; every later read returns that same
                // object.
                if (_Instance == null)
                {
                    _Instance = new VistoriaRepository();

                }
                return _Instance;
            }
        }

        #endregion
               

        /// <summary>
        /// Lists VISTORIA rows of the current branch, newest DATACADASTRO first. A null idParceiro
        /// or idAtendimento disables that filter. A non-null dataCadastro keeps only rows
        /// registered on or after its date.
        /// </summary>
        public List<Vistoria> findVistorias(long? idParceiro, long? idAtendimento, DateTime? dataCadastro = null)
        {
            // Returns either the literal "DESATIVADO" (tested below) or an SQL condition. The
            // column names passed in must match the aliases A and VI used in the query below.
            var VisualizacaoDados = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ASSISTENCIATECNICA", "A.IDUSUARIO", "A.IDPARCEIRO", "VI.IDLOCAL");
            // The SQL text stored as the "Descricao" attribute of SP_LOCALPORUSUARIO is spliced
            // into the IN (...) list, so it has to yield a single column of location ids.
            var SqlLocais = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
            // The user id is substituted as text because this fragment is concatenated into the
            // SQL, not bound as a parameter.
            SqlLocais = SqlLocais.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // BLOQUEADO is 0 only when the row is the latest record for its safra, vínculo and
            // talhão. EV takes the max DATACADASTRO over OCORRENCIAIDENTIFICADA and VISTORIA
            // together, null talhões compare as -1, and a non-latest row finds no EV match and
            // gets 1. Example: vistorias dated day 1 and day 5 on the same keys give day 5 the
            // value 0 and day 1 the value 1. Each nullable filter value is bound twice for the (?
            // IS NULL OR col = ?) pattern. A null S.ATIVO counts as active, and rows without a
            // property pass the location filter.
            var sql = @"SELECT V.IDVISTORIA,
                                        V.CODIGO,
                                        E.DESCRICAO AS ESTADIO,
                                        V.PREVISAOPRODUTIVIDADE,
                                        V.PREVISAOCOLHEITA,
                                        V.OBSERVACAO,
                                        E.IDESTAGIO,
                                        E.DESCRICAO AS ESTAGIO,  
                                        U.IDUNIFORMIDADE,
                                        U.DESCRICAO AS UNIFORMIDADE,
                                        D.IDDESENVOLVIMENTO,
                                        D.DESCRICAO AS DESENVOLVIMENTO,  
                                        ST.IDSTAND,
                                        ST.DESCRICAO AS STANDDESCRICAO,
                                        T.IDTALHAO,
                                        T.NOME AS TALHAO,
                                        P.DESCRICAO AS PROPRIEDADE,
                                        P.IDPROPRIEDADE,
                                        S.IDSAFRA,
                                        S.DESCRICAO AS SAFRA,
                                        V.AREA,
                                        V.IDUNIDADEDEMEDIDAAREA,
                                        V.IDUNIDADEDEMEDIDAPROD,
                                        V.IDUNIDADEDEMEDIDASTAND,
                                        UM.SIGLA AS UNIDADEMEDIDASIGLA,
                                        V.DATACADASTRO,
                                        V.PRODUTIVIDADEDOPRODUTOR AS PRODUTIVIDADE,
                                        V.STAND,
                                        V.IDATENDIMENTO,
                                        V.PERCENTUALGERMINACAO AS GERMINACAO,
                                        A.DATAINICIO,
                                        A.IDPARCEIRO,
                                        PARC.NOME AS NOME_PARCEIRO,
                                        CASE 
                                          WHEN EV.DATACADASTRO IS NULL 
                                          THEN 1 
                                          ELSE 0 
                                        END BLOQUEADO,
                                        V.IDVINCULOIMOBILIARIO,
                                        V.PRODUTIVIDADEPREVISTA,
                                        V.PLANTASPORMETRO,
                                        V.IDVARIEDADE,
                                        V.IDTALHAOFISICO,
                                        V.DATAINICIOPLANTIO,
                                        V.DATATERMINOPLANTIO,
                                        V.ENFOLHAMENTO,
                                        V.BIENALIDADE,
                                        V.DATAFLORADAPRINCIPAL,
                                        V.IDTIPODEPLANTIO,
                                        V.CONDICOESCLIMATICAS
                                   FROM VISTORIA V
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                  INNER JOIN SAFRA S ON V.IDSAFRA = S.IDSAFRA
                                   LEFT JOIN CULTURA C ON S.IDCULTURA = C.IDCULTURA
                                   LEFT JOIN PARCEIRO PARC ON (A.IDPARCEIRO = PARC.IDPARCEIRO)
                                   LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO
                                   LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                   LEFT JOIN TALHAO T ON V.IDTALHAO = T.IDTALHAO
                                   LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = T.IDTALHAOFISICO
                                   LEFT JOIN ESTAGIO E ON V.IDESTAGIO = E.IDESTAGIO
                                   LEFT JOIN UNIFORMIDADE U ON V.IDUNIFORMIDADE = U.IDUNIFORMIDADE
                                   LEFT JOIN DESENVOLVIMENTO D ON V.IDDESENVOLVIMENTO = D.IDDESENVOLVIMENTO
                                   LEFT JOIN STAND ST ON V.IDSTAND = ST.IDSTAND
                                   LEFT JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = v.IDUNIDADEDEMEDIDAAREA
                                   LEFT JOIN 
                                         
                                      (SELECT IDSAFRA,
                                                         IDVINCULOIMOBILIARIO,
                                                         IDTALHAO,
                                                         MAX(DATACADASTRO) DATACADASTRO
                                                    FROM (SELECT 'O' AS TIPO,
                                                                 IDOCORRENCIAIDENTIFICADA AS ID,
                                                                 IDSAFRA,
                                                                 IDVINCULOIMOBILIARIO,
                                                                 IDTALHAO,
                                                                 DATACADASTRO,
                                                                 IDTALHAOFISICO
                                                            FROM OCORRENCIAIDENTIFICADA
                                                           WHERE DATACADASTRO IS NOT NULL
                                                          UNION
                                                          SELECT 'V' AS TIPO,
                                                                 IDVISTORIA AS ID,
                                                                 IDSAFRA,
                                                                 IDVINCULOIMOBILIARIO,
                                                                 IDTALHAO,
                                                                 DATACADASTRO,
                                                                 IDTALHAOFISICO
                                                            FROM VISTORIA
                                                           WHERE DATACADASTRO IS NOT NULL) OI
                                                   GROUP BY IDSAFRA, IDVINCULOIMOBILIARIO, IDTALHAO, IDTALHAOFISICO)

                                        EV ON V.IDSAFRA = EV.IDSAFRA
                                                       AND V.IDVINCULOIMOBILIARIO = EV.IDVINCULOIMOBILIARIO
                                                       AND COALESCE(V.IDTALHAO, -1) = COALESCE(EV.IDTALHAO, -1)
                                                       AND V.DATACADASTRO = EV.DATACADASTRO
                                  WHERE ((? IS NULL OR A.IDPARCEIRO = ?)
                                    AND (? IS NULL OR A.IDATENDIMENTO = ?)
                                    AND (COALESCE(S.ATIVO, 1) = 1)
                                    AND A.IDFILIAL = ?)
                                    AND  (VI.IDLOCAL IN (" + SqlLocais + ") OR VI.IDPROPRIEDADE IS NULL) ";
            object[] values;
            // The date filter is appended after the existing placeholders, so dataCadastro must be
            // the sixth value. DATE() compares only the day part.
            if (dataCadastro != null)
            {
                sql += " AND DATE(V.DATACADASTRO) >= ? ";
                values = new object[] { idParceiro, idParceiro, idAtendimento, idAtendimento, MobileContext.Instance.getIdFilial(), dataCadastro };
            }
            else
            {
                values = new object[] { idParceiro, idParceiro, idAtendimento, idAtendimento, MobileContext.Instance.getIdFilial() };
            }

            // With visibility "DESATIVADO" only attendances of the current user are listed. Any
            // other value is appended verbatim as an extra AND condition.
            if (VisualizacaoDados == "DESATIVADO")
            {
                sql += string.Format(" AND A.IDUSUARIO = {0} ", MobileContext.Instance.getIdUsuario());
            }
            else
            {
                sql += string.Format(" AND {0}", VisualizacaoDados);
            }

            // ORDER BY is passed as a separate argument to Select rather than appended to sql
            // here.
            return Select<Vistoria>(sql, values, @" ORDER BY V.DATACADASTRO DESC");
        }

        /// <summary>
        /// Loads one VISTORIA by id, or null when the id is missing or its safra is inactive.
        /// Unlike the listing, it joins UNIDADEDEMEDIDA three times to return the area, production
        /// and stand siglas, and adds CULTURAPERENE.
        /// </summary>
        public Vistoria FindVistoria(long idVistoria)
        {
            return Select<Vistoria>(@"SELECT V.IDVISTORIA,
                                        V.CODIGO,
                                        E.DESCRICAO AS ESTADIO,
                                        V.PREVISAOPRODUTIVIDADE,
                                        V.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADEPREVISTA,
                                        V.PRODUTIVIDADEDOPRODUTOR AS PRODUTIVIDADE,
                                        V.PREVISAOCOLHEITA,
                                        V.OBSERVACAO,
                                        E.IDESTAGIO,
                                        E.DESCRICAO AS ESTAGIO,  
                                        U.IDUNIFORMIDADE,
                                        U.DESCRICAO AS UNIFORMIDADE,
                                        D.IDDESENVOLVIMENTO,
                                        D.DESCRICAO AS DESENVOLVIMENTO,  
                                        ST.IDSTAND,
                                        ST.DESCRICAO AS STANDDESCRICAO,
                                        T.IDTALHAO,
                                        T.NOME AS TALHAO,
                                        P.DESCRICAO AS PROPRIEDADE,
                                        P.IDPROPRIEDADE,
                                        S.IDSAFRA,
                                        S.DESCRICAO AS SAFRA,
                                        V.AREA,
                                        UMA.SIGLA AS UNIDADEMEDIDASIGLA,
                                        UMP.SIGLA AS UNIDADEDEMEDIDAPROD,
                                        V.IDUNIDADEDEMEDIDASTAND,
                                        UMS.SIGLA AS UNIDADEDEMEDIDASTAND,
                                        V.IDUNIDADEDEMEDIDAAREA,
                                        V.IDUNIDADEDEMEDIDAPROD,
                                        V.IDUNIDADEDEMEDIDASTAND,
                                        V.DATACADASTRO,
                                        V.STAND,
                                        V.IDATENDIMENTO,
                                        V.PERCENTUALGERMINACAO AS GERMINACAO,
                                        A.DATAINICIO,
                                        A.IDPARCEIRO,
                                        V.IDVINCULOIMOBILIARIO,
                                        V.PLANTASPORMETRO,
                                        V.IDVARIEDADE,
                                        V.IDTALHAOFISICO,
                                        V.DATAINICIOPLANTIO,
                                        V.DATATERMINOPLANTIO,
                                        V.ENFOLHAMENTO,
                                        V.BIENALIDADE,
                                        V.DATAFLORADAPRINCIPAL,
                                        V.IDTIPODEPLANTIO,
                                        V.CONDICOESCLIMATICAS,
                                        C.PERENE AS CULTURAPERENE
                                   FROM VISTORIA V
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                  INNER JOIN SAFRA S ON V.IDSAFRA = S.IDSAFRA
                                   LEFT JOIN CULTURA C ON S.IDCULTURA = C.IDCULTURA
                                   LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO
                                   LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                   LEFT JOIN TALHAO T ON V.IDTALHAO = T.IDTALHAO
                                   LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = T.IDTALHAOFISICO
                                   LEFT JOIN ESTAGIO E ON V.IDESTAGIO = E.IDESTAGIO
                                   LEFT JOIN UNIFORMIDADE U ON V.IDUNIFORMIDADE = U.IDUNIFORMIDADE
                                   LEFT JOIN DESENVOLVIMENTO D ON V.IDDESENVOLVIMENTO = D.IDDESENVOLVIMENTO
                                   LEFT JOIN STAND ST ON V.IDSTAND = ST.IDSTAND

                                   LEFT JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = V.IDUNIDADEDEMEDIDAAREA
                                   LEFT JOIN UNIDADEDEMEDIDA UMP ON UMP.IDUNIDADEDEMEDIDA = V.IDUNIDADEDEMEDIDAPROD
                                   LEFT JOIN UNIDADEDEMEDIDA UMS ON UMS.IDUNIDADEDEMEDIDA = V.IDUNIDADEDEMEDIDASTAND

                                  WHERE (V.IDVISTORIA = ?)
                                    AND COALESCE(S.ATIVO, 1) = 1
                                  ORDER BY V.DATACADASTRO DESC", idVistoria).FirstOrDefault();
        }

        /// <summary>
        /// Returns DATAINICIAL and DATAFINAL of the PLANTIOCOLHEITA row with TIPO = 1 for the
        /// vínculo and safra, or null when there is none. A talhão físico or variedade of null or
        /// -1 means any.
        /// </summary>
        public PlantioColheita GetDataInicioTerminoVistoria(long IDVinculoImobiliario, long IDSafra, long? IDVariedade, long? IDTalhaoFisico)
        {
            var sql = string.Empty;

            sql = @"SELECT DATAINICIAL, DATAFINAL FROM PLANTIOCOLHEITA 
	                        WHERE IDVINCULOIMOBILIARIO = ?
	                        AND IDSAFRA = ?
	                        AND TIPO = 1";
            object[] values = new object[] { IDVinculoImobiliario, IDSafra };


            // Example: IDTalhaoFisico -1 with IDVariedade 7 appends only " AND IDVARIEDADE = 7",
            // so every talhão físico matches.
            if (IDTalhaoFisico.HasValue)
            {
                if (IDTalhaoFisico != -1)
                {
                    sql += string.Format(" AND IDTALHAOFISICO = {0}", IDTalhaoFisico);
                }
            }

            if (IDVariedade.HasValue)
            {
                if (IDVariedade != -1)
                {
                    sql += string.Format(" AND IDVARIEDADE = {0}", IDVariedade);
                }
            }

            // No ORDER BY is given, so when several rows match, the one returned is whatever the
            // database yields first.
            return this.Select<PlantioColheita>(sql, values, "").FirstOrDefault();
        }

        /// <summary>
        /// Inserts or updates a VISTORIA and returns whether a row was written. The passed object
        /// is changed: it receives a generated id and codigo where needed.
        /// </summary>
        public bool Salvar(Vistoria vistoria, bool? novo = null)
        {
            object[] values = null;

            var dcTipoOperacao = DCTipoOperacao.Alterar;

            // When novo is null, an id of null, -1 or 0 means insert and any other id means
            // update. A non-null novo decides on its own; novo = true with idVistoria 15 inserts a
            // row with id 15.
            if (((novo == null) ? (vistoria.idVistoria == null || vistoria.idVistoria == -1 || vistoria.idVistoria == 0) : novo.Value))
                dcTipoOperacao = DCTipoOperacao.Inserir;

            // Any id of null, -1 or 0 is replaced by the next "VISTORIA" id before writing, so the
            // caller sees the new id on the object afterwards.
            if (vistoria.idVistoria == null || vistoria.idVistoria == -1 || vistoria.idVistoria == 0)
                vistoria.idVistoria = DralaTra.getInstance().getNextID("VISTORIA");

            // codigo mirrors the id as a decimal. Only the insert writes CODIGO.
            vistoria.codigo = (vistoria.idVistoria == null) ? (decimal?)null : (decimal)vistoria.idVistoria;

            switch (dcTipoOperacao)
            {
                case DCTipoOperacao.Inserir:
                    // 34 values in the exact column order of the INSERT below. Adding a column
                    // means changing the column list, this array and the ? list together.
                    values = new object[] {vistoria.idVistoria, vistoria.idDesenvolvimento, 
						vistoria.idEstagio, vistoria.codigo, vistoria.previsaoColheita, vistoria.observacao, 
						vistoria.previsaoProdutividade, vistoria.idUniformidade, vistoria.idTalhao, vistoria.idStand, 
						vistoria.idAtendimento, vistoria.idSafra, vistoria.idVinculoImobiliario, vistoria.area, vistoria.idUnidadedeMedidaArea, 
						vistoria.idUnidadedeMedidaProd, vistoria.dataCadastro, vistoria.produtividadeDoProdutor, 
						vistoria.stand, vistoria.idUnidadedeMedidaStand, vistoria.germinacao,
						vistoria.produtividadePrevista, vistoria.produtividadeAnterior, vistoria.percentualDePerda,
						vistoria.PlantasPorMetro, vistoria.IDTalhaoFisico, vistoria.IDVariedade, 
                        vistoria.DataInicioPlantio, vistoria.DataTerminoPlantio, vistoria.Enfolhamento, 
                        vistoria.Bienalidade, vistoria.DataFloradaPrincipal, vistoria.IDTipodeplantio, vistoria.CondicoesClimaticas
					};
                    // Insert returns an affected-row count, and success is any count above zero.
                    return Insert(@"INSERT INTO VISTORIA (
										IDVISTORIA, 
										IDDESENVOLVIMENTO, 
										IDESTAGIO, 
										CODIGO, 
										PREVISAOCOLHEITA, 
										OBSERVACAO, 
										PREVISAOPRODUTIVIDADE, 
										IDUNIFORMIDADE, 
										IDTALHAO, 
										IDSTAND, 
										IDATENDIMENTO, 
										IDSAFRA, 
										IDVINCULOIMOBILIARIO, 
										AREA, 
										IDUNIDADEDEMEDIDAAREA, 
										IDUNIDADEDEMEDIDAPROD, 
										DATACADASTRO, 
										PRODUTIVIDADEDOPRODUTOR, 
										STAND, 
										IDUNIDADEDEMEDIDASTAND, 
										PERCENTUALGERMINACAO,
										PRODUTIVIDADEPREVISTA, 
										PRODUTIVIDADEANTERIOR,
										PERCENTUALDEPERDA,
                                        PLANTASPORMETRO,
                                        IDTALHAOFISICO,
                                        IDVARIEDADE,
                                        DATAINICIOPLANTIO,
                                        DATATERMINOPLANTIO,
                                        ENFOLHAMENTO,
                                        BIENALIDADE,
                                        DATAFLORADAPRINCIPAL,
                                        IDTIPODEPLANTIO,
                                        CONDICOESCLIMATICAS)
									VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", values, true, true) > 0;
                case DCTipoOperacao.Alterar:
                    // Values follow the SET order, with idVistoria last for the WHERE clause.
                    // DATACADASTRO and CODIGO are not in the SET list, so an update keeps the
                    // original registration date and code.
                    values = new object[] {vistoria.idDesenvolvimento, vistoria.idEstagio, 
						vistoria.idUniformidade, vistoria.idTalhao, vistoria.idStand, vistoria.idAtendimento, 
						vistoria.idSafra, vistoria.idVinculoImobiliario, vistoria.previsaoColheita, 
						vistoria.observacao, vistoria.previsaoProdutividade, vistoria.area, vistoria.idUnidadedeMedidaArea, 
						vistoria.idUnidadedeMedidaProd, vistoria.produtividadeDoProdutor, vistoria.stand, vistoria.idUnidadedeMedidaStand, 
						vistoria.germinacao, vistoria.produtividadePrevista,
						vistoria.produtividadeAnterior, vistoria.percentualDePerda, 
						vistoria.PlantasPorMetro, vistoria.IDTalhaoFisico, vistoria.IDVariedade,
                        vistoria.DataInicioPlantio, vistoria.DataTerminoPlantio, vistoria.Enfolhamento, 
                        vistoria.Bienalidade, vistoria.DataFloradaPrincipal, vistoria.IDTipodeplantio, vistoria.CondicoesClimaticas,
						vistoria.idVistoria};
                    // Returns false when no row has this id, since Execute then reports zero
                    // affected rows.
                    return Execute(@"UPDATE VISTORIA
                                            SET IDDESENVOLVIMENTO = ?,
                                                IDESTAGIO = ?,
                                                IDUNIFORMIDADE = ?,
                                                IDTALHAO = ?,
                                                IDSTAND = ?,
                                                IDATENDIMENTO = ?,
                                                IDSAFRA = ?,
                                                IDVINCULOIMOBILIARIO = ?,
                                                PREVISAOCOLHEITA = ?,
                                                OBSERVACAO = ?,
                                                PREVISAOPRODUTIVIDADE = ?,
                                                AREA = ?,
                                                IDUNIDADEDEMEDIDAAREA = ?,
                                                IDUNIDADEDEMEDIDAPROD = ?,
                                                PRODUTIVIDADEDOPRODUTOR = ?,
                                                STAND = ?,
                                                IDUNIDADEDEMEDIDASTAND = ?,
                                                PERCENTUALGERMINACAO = ?,
                                                PRODUTIVIDADEPREVISTA = ?,
                                                PRODUTIVIDADEANTERIOR = ?,
                                                PERCENTUALDEPERDA = ?,
                                                PLANTASPORMETRO = ?,
                                                IDTALHAOFISICO = ?,
                                                IDVARIEDADE = ?,
                                                DATAINICIOPLANTIO = ?,
                                                DATATERMINOPLANTIO = ?,
                                                ENFOLHAMENTO = ?,
                                                BIENALIDADE = ?,
                                                DATAFLORADAPRINCIPAL = ?,
                                                IDTIPODEPLANTIO = ?,
                                                CONDICOESCLIMATICAS = ?
                                          WHERE IDVISTORIA = ?", values, true) > 0;
                default:
                    return false;
            }
        }

       
        /// <summary>
        /// Deletes the VISTORIAIMAGEM and FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA rows before the
        /// VISTORIA row itself, all inside one transaction. Returns true only after commit.
        /// </summary>
        public bool Excluir(long IDVistoria)
        {

            try
            {
                BeginTransaction();

                // Children go first so that no child row is left pointing at a deleted VISTORIA.
                // Any false result is turned into an exception to reach the rollback below.
                if (!RemoverFilhos("VISTORIAIMAGEM", "IDVISTORIA", IDVistoria))
                    throw new Exception();

                if (!RemoverFilhos("FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA", "IDVISTORIA", IDVistoria))
                    throw new Exception();

                // Exactly one row must be deleted. An unknown id gives 0 and rolls back the child
                // deletions as well.
                if (Delete("VISTORIA", IDVistoria, true) != 1)
                    throw new Exception();

                Commit(true);
                return true;



            }
            catch (Exception)
            {
                // Any failure, including exceptions raised by the helpers, undoes every step and
                // reports false rather than rethrowing.
                Rollback();
                return false;
            }
        }

        /// <summary>
        /// Delegates with event type VISTORIA and 0 as the ninth argument. Casting a null
        /// idVistoria to long throws InvalidOperationException before the call is made.
        /// </summary>
        public OcorrenciaVistoria ProdutividadeProdutor(long idParceiro, long idSafra, long? idVinculoImobiliario, long? idTalhao, long? idVistoria,
            decimal ProdutividadeTela, decimal AreaTela,
            long idtalhaoFisico, long idvariedade)
        {
            return OcorrenciaVistoriaRepository.Instance.ProdutividadeProdutorCalculo(idParceiro,
                idSafra,
                idVinculoImobiliario,
                idTalhao,
                DCEnums.TipoEventoOcorrenciaVistoria.VISTORIA,
                (long)idVistoria, ProdutividadeTela, AreaTela, 0, idtalhaoFisico, idvariedade);
        }

        /// <summary>
        /// Returns the PREVISAOCOLHEITA of the most recent other VISTORIA (highest id) for the same
        /// vínculo, talhão, parceiro and safra. When that is absent and a real talhão is given, it
        /// falls back to TALHAO.DATAPREVISTACOLHEITA. A vínculo of -1 or 0 returns null at once.
        /// </summary>
        public DateTime? findPrevisaoColheita(long idVinculoImobiliario, long? idTalhao, long idParceiro, long idSafra, long idVistoria)
        {
            if (idVinculoImobiliario == -1 || idVinculoImobiliario == 0)
                return null;


            // idTalhao is bound twice: raw for the equality test, and coalesced to -1 for the "no
            // talhão" branch. Example: null makes IDTALHAO = NULL never true while -1 = -1 is
            // true, so only rows with a null IDTALHAO match.
            var values = new object[]
                {
                    idVinculoImobiliario,
                    idTalhao,
                    idTalhao ?? -1, 
                    idParceiro,
                    idSafra,
                    idVistoria
                };

            // LEFT JOIN keeps rows whose IDTALHAO is null when no talhão is requested. A specific
            // talhão uses INNER JOIN, so the row must have an existing TALHAO.
            var vitoria = Select<Vistoria>(
                string.Format(@"SELECT VISTORIA.PREVISAOCOLHEITA AS PREVISAOCOLHEITA
                                               FROM VISTORIA 
                                               {0} JOIN TALHAO ON (TALHAO.IDTALHAO = VISTORIA.IDTALHAO)  
                                               INNER JOIN ATENDIMENTO AT ON (AT.IDATENDIMENTO = VISTORIA.IDATENDIMENTO) 
                                               WHERE VISTORIA.IDVINCULOIMOBILIARIO = ?
                                                 AND (VISTORIA.IDTALHAO = ? OR (? = -1 AND VISTORIA.IDTALHAO IS NULL))
                                                 AND AT.IDPARCEIRO = ?
                                                 AND VISTORIA.IDSAFRA = ? 
                                                 AND VISTORIA.IDVISTORIA <> ? 
                                               ORDER BY VISTORIA.IDVISTORIA DESC
                                               LIMIT 1", idTalhao == null ? "LEFT" : (idTalhao.Value == -1 ? "LEFT" : "INNER")), values, "").FirstOrDefault();

            if (vitoria != null && vitoria.previsaoColheita != null)
                return vitoria.previsaoColheita;

            // Without a real talhão there is no TALHAO row to fall back to, so the result is null.
            if (idTalhao == null || idTalhao.Value == -1)
                return null;


            // The alias maps DATAPREVISTACOLHEITA onto previsaoColheita so the same Vistoria type
            // can carry it.
            vitoria = Select<Vistoria>(@"SELECT TALHAO.DATAPREVISTACOLHEITA AS PREVISAOCOLHEITA 
                                    FROM TALHAO 
                                    WHERE IDTALHAO = ?", idTalhao.Value).FirstOrDefault();

            if (vitoria == null || vitoria.previsaoColheita == null)
                return null;

            return vitoria.previsaoColheita;


        }

        /// <summary>
        /// Runs the same previous-vistoria query as findPrevisaoColheita but with no TALHAO
        /// fallback. Only a vínculo of -1 returns early. A null vínculo is bound as NULL, which
        /// equals nothing, so no row matches and null is returned.
        /// </summary>
        public DateTime? GetPrevisaoColheita(long? IDVinculoImobiliario, long? IDTalhao, long IDParceiro, long IDSafra, long IDVistoria)
        {
            if (IDVinculoImobiliario.HasValue && IDVinculoImobiliario.Value == -1) return null;

            // Same join choice as above: LEFT for a null or -1 talhão so rows with no talhão are
            // kept, INNER otherwise.
            var JoinOuter = IDTalhao == null ? "LEFT" : (IDTalhao.Value == -1 ? "LEFT" : "INNER");

            var vistoria = this.Select<Vistoria>(string.Format(@"SELECT VISTORIA.PREVISAOCOLHEITA AS PREVISAOCOLHEITA 
                                               FROM VISTORIA 
                                               {0} JOIN TALHAO ON (TALHAO.IDTALHAO = VISTORIA.IDTALHAO)  
                                               INNER JOIN ATENDIMENTO AT ON (AT.IDATENDIMENTO = VISTORIA.IDATENDIMENTO) 
                                               WHERE VISTORIA.IDVINCULOIMOBILIARIO = ?
                                                 AND (VISTORIA.IDTALHAO = ? OR (? = -1 AND VISTORIA.IDTALHAO IS NULL))
                                                 AND AT.IDPARCEIRO = ?
                                                 AND VISTORIA.IDSAFRA = ? 
                                                 AND VISTORIA.IDVISTORIA <> ? 
                                               ORDER BY VISTORIA.IDVISTORIA DESC
                                               LIMIT 1", JoinOuter), new object[] { IDVinculoImobiliario, IDTalhao, IDTalhao ?? -1, IDParceiro, IDSafra, IDVistoria }, "").FirstOrDefault();

            // Null covers both no matching row and a matching row with no forecast.
            return (vistoria != null) ? vistoria.previsaoColheita : null;
        }

        /// <summary>
        /// Returns the PERCENTUALGERMINACAO of the latest VISTORIA by DATACADASTRO, with null
        /// stored values read as 0. It returns 0 without querying when IDSafra is -1 or the vínculo
        /// is null or -1.
        /// </summary>
        public decimal GetValorUltimaGerminacao(long IDSafra, long? IDVinculoImobiliario, long? IDTalhao)
        {
            if (IDSafra != -1 && IDVinculoImobiliario != null && IDVinculoImobiliario != -1)
            {
                // Inside this branch safra and vínculo are never -1, so the "? = -1" escapes only
                // matter for talhão. A null talhão becomes -1, which drops the talhão filter.
                // Example: IDTalhao null gives the latest germination across all talhões of that
                // vínculo and safra.
                if (IDTalhao == null) IDTalhao = -1;

                // The ORDER BY and LIMIT are passed separately so that ExecuteScalar reads the
                // newest row's value.
                return ExecuteScalar<decimal>(@"SELECT COALESCE(PERCENTUALGERMINACAO, 0) FROM VISTORIA
                                  WHERE (? = -1 OR IDSAFRA = ?)
                                    AND (? = -1 OR IDVINCULOIMOBILIARIO = ?)
                                    AND (? = -1 OR IDTALHAO = ?)", new object[] { IDSafra, IDSafra, IDVinculoImobiliario, IDVinculoImobiliario, IDTalhao, IDTalhao }, "ORDER BY DATACADASTRO DESC LIMIT 1");
            }

            return 0;
        }    
    }
}
