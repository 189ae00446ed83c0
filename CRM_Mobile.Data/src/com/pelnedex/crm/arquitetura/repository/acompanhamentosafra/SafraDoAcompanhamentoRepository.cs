/*
 * Stores and reads the crop lines of a crop follow-up in SAFRADOACOMPANHAMENTO, each line linked
 * to its parent by IDACOMPANHAMENTOSAFRA. Reads join SAFRA to return the crop description as
 * SAFRA. The list by parent also joins CULTURA and UNIDADEDEMEDIDA to add the productivity unit
 * SIGLA. Saving follows the same scheme as the parent repository: a zero id takes a new id from
 * DralaTra and inserts, any other id updates. Lines can be deleted one by one or all at once for a
 * parent. Another method returns the planting, harvest and productivity values from the current
 * user's latest follow-up for a given crop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.acompanhamentosafra;
using com.pelnedex.crm.domain.acompanhamentosafra;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.acompanhamentosafra
{
    public class SafraDoAcompanhamentoRepository : Repository<SafraDoAcompanhamento>, ISafraDoAcompanhamentoRepository
    {

        /// <summary>
        /// Shared instance, created the first time Instance is read.
        /// </summary>
        private static SafraDoAcompanhamentoRepository _Instance;

        /// <summary>
        /// Returns the same repository object on every call after the first.
        /// </summary>
        public static SafraDoAcompanhamentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SafraDoAcompanhamentoRepository();
                }

                return _Instance;
            } 
        }

        #region ISafraDoAcompanhamentoRepository
        /// <summary>
        /// Returns one page of lines, newest id first. A null id gives no WHERE clause, so all
        /// lines are paged. A given id can match at most the one line with that key.
        /// </summary>
        public List<SafraDoAcompanhamento> findSafraDoAcompanhamento(long? idsafradoacompanhamento, int startRowIndex = 0, int maximumRows = 50)
        {
            // The values bind to positional placeholders: offset and count by default, or the id
            // first when a filter is added.
            object[] parameters = new object[] { startRowIndex, maximumRows };
            var condicao = string.Empty;

            if (idsafradoacompanhamento != null)
            {
                parameters = new object[] { idsafradoacompanhamento.Value, startRowIndex, maximumRows };
                condicao = " WHERE IDSAFRADOACOMPANHAMENTO = ? ";
            }

            // The LEFT JOIN keeps lines whose IDSAFRA has no SAFRA row, and their SAFRA
            // description comes back null.
            return Select<SafraDoAcompanhamento>(@"SELECT 	    IDSAFRADOACOMPANHAMENTO, 
	                                                                IDACOMPANHAMENTOSAFRA, 
	                                                                SA.IDSAFRA, 
	                                                                PERCENTUALPLANTIO, 
	                                                                PERCENTUALCOLHEITA, 
	                                                                PRODUTIVIDADE,
	                                                                OBSERVACAO, 
	                                                                DESCRICAO AS SAFRA
                                                        FROM 	    SAFRADOACOMPANHAMENTO SA
                                                        LEFT JOIN   SAFRA S ON S.IDSAFRA = SA.IDSAFRA " + condicao + " ORDER BY IDSAFRADOACOMPANHAMENTO DESC LIMIT ?,?", parameters);
        }

        /// <summary>
        /// The value is compared with IDSAFRADOACOMPANHAMENTO, the line's own key, not with the
        /// parent column IDACOMPANHAMENTOSAFRA. Returns the default value when nothing matches.
        /// </summary>
        public SafraDoAcompanhamento findSafraDoAcompanhamento(long idacompanhamentosafra)
        {
            return Select<SafraDoAcompanhamento>(@"SELECT 	IDSAFRADOACOMPANHAMENTO, 
	                                                                                    IDACOMPANHAMENTOSAFRA, 
	                                                                                    SA.IDSAFRA, 
	                                                                                    PERCENTUALPLANTIO, 
	                                                                                    PERCENTUALCOLHEITA, 
	                                                                                    PRODUTIVIDADE,
	                                                                                    OBSERVACAO, 
	                                                                                    DESCRICAO AS SAFRA
                                                                            FROM 	    SAFRADOACOMPANHAMENTO SA
                                                                            LEFT JOIN   SAFRA S ON S.IDSAFRA = SA.IDSAFRA
                                                                            WHERE       IDSAFRADOACOMPANHAMENTO = ?", idacompanhamentosafra).FirstOrDefault();
        }

        /// <summary>
        /// Inserts when the id is 0 and updates otherwise. Returns true when Execute reports a
        /// positive count. Unlike the parent, no date field is set here.
        /// </summary>
        public bool InsertOrUpdateSafraDoAcompanhamento(SafraDoAcompanhamento safraDoAcompanhamento)
        {
            int inseriuRegistro;

            object[] parametros = null;

            DCTipoOperacao tipoOperacao = DCTipoOperacao.Update;

            // An id of 0 marks a new line. The generated id is written into the passed object.
            if (safraDoAcompanhamento.idsafradoacompanhamento == 0)
            {
                safraDoAcompanhamento.idsafradoacompanhamento = DralaTra.getInstance().getNextID("SAFRADOACOMPANHAMENTO");
                // A zero id from getNextID stops the insert with an exception before any SQL runs.
                if (safraDoAcompanhamento.idsafradoacompanhamento.Equals(0L))
                {
                    throw new System.Exception("Não foi possível inserir o registro. Realize uma sincronização.");
                }

                tipoOperacao = DCTipoOperacao.Insert;
            }

            if (tipoOperacao == DCTipoOperacao.Insert)
            {
                parametros = new object[]
                {
                    safraDoAcompanhamento.idsafradoacompanhamento,
                    safraDoAcompanhamento.idacompanhamentosafra,
                    safraDoAcompanhamento.idsafra,
                    safraDoAcompanhamento.percentualplantio,
                    safraDoAcompanhamento.percentualcolheita,
                    safraDoAcompanhamento.produtividade,
                    safraDoAcompanhamento.observacao
                };

                inseriuRegistro = Execute(@"INSERT INTO SAFRADOACOMPANHAMENTO(
                                                IDSAFRADOACOMPANHAMENTO,
                                                IDACOMPANHAMENTOSAFRA,
                                                IDSAFRA,
                                                PERCENTUALPLANTIO,
                                                PERCENTUALCOLHEITA,
                                                PRODUTIVIDADE,
                                                OBSERVACAO)
                                     VALUES (?, ?, ?, ?, ?, ?, ?)", parametros);
            }
            else
            {
                // Eight values for eight placeholders: seven for SET and the id again for WHERE.
                parametros = new object[]
                {
                    safraDoAcompanhamento.idsafradoacompanhamento,
                    safraDoAcompanhamento.idacompanhamentosafra,
                    safraDoAcompanhamento.idsafra,
                    safraDoAcompanhamento.percentualplantio,
                    safraDoAcompanhamento.percentualcolheita,
                    safraDoAcompanhamento.produtividade,
                    safraDoAcompanhamento.observacao,
                    safraDoAcompanhamento.idsafradoacompanhamento,
                };

                inseriuRegistro = Execute(@"UPDATE SAFRADOACOMPANHAMENTO
                                       SET IDSAFRADOACOMPANHAMENTO = ?,
                                           IDACOMPANHAMENTOSAFRA = ?,
                                           IDSAFRA = ?,
                                           PERCENTUALPLANTIO = ?,
                                           PERCENTUALCOLHEITA = ?,
                                           PRODUTIVIDADE = ?,
                                           OBSERVACAO = ? 
                                     WHERE IDSAFRADOACOMPANHAMENTO = ?", parametros);
            }

            // Updating an id that has no row returns false and does not fall back to an insert.
            return inseriuRegistro > 0;
        }

        /// <summary>
        /// Removes a single line by its own id. Returns false when no line had that id.
        /// </summary>
        public bool deleteSafraDoAcompanhamento(long idsafradoacompanhamento)
        {
            return Execute(@"DELETE FROM SAFRADOACOMPANHAMENTO WHERE IDSAFRADOACOMPANHAMENTO = ?",
                                    idsafradoacompanhamento) > 0;
        }


        /// <summary>
        /// Removes every line of one parent follow-up. Returns false when the parent had no lines,
        /// so false does not by itself mean an error.
        /// </summary>
        public bool deleteAcompanhamentoSafra(long idacompanhamentosafra)
        {
            return Execute(@"DELETE FROM SAFRADOACOMPANHAMENTO WHERE IDACOMPANHAMENTOSAFRA = ? ",
                                    idacompanhamentosafra) > 0;
        }

        /// <summary>
        /// Existence check by parent id. True when the SELECT 1 yields a positive value, meaning at
        /// least one line points to that parent.
        /// </summary>
        public bool findSafraDoAcompanhamento_Acompanhamento(long? idacompanhamentosafra)
        {
            return ExecuteScalar<int>(@"SELECT 1 FROM SAFRADOACOMPANHAMENTO WHERE IDACOMPANHAMENTOSAFRA = ?", idacompanhamentosafra) > 0;
        }

        /// <summary>
        /// Pages the lines of one parent, or of all parents when idacompanhamentosafra is null.
        /// Placeholder order is parent id, offset, count.
        /// </summary>
        public List<SafraDoAcompanhamento> findSafraDoAcompanhamento_Acompanhamento(long? idacompanhamentosafra, int startRowIndex = 0, int maximumRows = 50)
        {
            object[] parameters = new object[] { startRowIndex, maximumRows };
            var condicao = string.Empty;

            if (idacompanhamentosafra != null)
            {
                parameters = new object[] { idacompanhamentosafra.Value, startRowIndex, maximumRows };
                condicao = " WHERE IDACOMPANHAMENTOSAFRA = ? ";
            }

            // The INNER JOINs on SAFRA (through USING(IDSAFRA)) and CULTURA drop lines whose crop
            // or culture row is missing. The LEFT JOIN on UNIDADEDEMEDIDA keeps them, with SIGLA
            // as null when the culture has no productivity unit.
            return Select<SafraDoAcompanhamento>(@"SELECT SDA.IDSAFRADOACOMPANHAMENTO,
	                                                           SDA.IDACOMPANHAMENTOSAFRA,
	                                                           SDA.IDSAFRA,
                                                               S.DESCRICAO SAFRA,
                                                               SDA.PERCENTUALPLANTIO,
                                                               SDA.PERCENTUALCOLHEITA,
                                                               SDA.PRODUTIVIDADE,
                                                               SDA.OBSERVACAO,
                                                               UNIDADEDEMEDIDA.SIGLA
                                                          FROM SAFRADOACOMPANHAMENTO SDA
                                                            INNER JOIN SAFRA S USING(IDSAFRA)
                                                            INNER JOIN CULTURA ON (S.IDCULTURA = CULTURA.IDCULTURA)
                                                             LEFT JOIN UNIDADEDEMEDIDA ON (CULTURA.IDUNIDADEMEDIDAPRODUTIVIDADE = UNIDADEDEMEDIDA.IDUNIDADEDEMEDIDA)
                                                          " + condicao + " ORDER BY IDSAFRADOACOMPANHAMENTO DESC LIMIT ?,?", parameters);
        }

        /// <summary>
        /// Takes the values from the most recent follow-up that the logged-in user recorded for
        /// this crop, found by DATACADASTRO. Returns the default value when the user has none.
        /// </summary>
        public SafraDoAcompanhamento findDadosUltimoAcompanhamentoPorSafra(long idSafra)
        {
            // The user id comes from MobileContext and matches the first placeholder
            // (ACS.IDUSUARIO). idSafra matches the second.
            var parametros = new object[] { MobileContext.Instance.getIdUsuario(), idSafra };

            // Only three columns are selected, so the other properties of the returned object are
            // not filled from the database. LIMIT 1 keeps only the newest match.
            var result = Select<SafraDoAcompanhamento>(@"SELECT SDA.PERCENTUALPLANTIO,
                                        SDA.PERCENTUALCOLHEITA,
                                        SDA.PRODUTIVIDADE
                                   FROM SAFRADOACOMPANHAMENTO SDA
                                  INNER JOIN ACOMPANHAMENTOSAFRA ACS USING(IDACOMPANHAMENTOSAFRA)
                                  WHERE ACS.IDUSUARIO = ?
                                    AND SDA.IDSAFRA = ?
                                  ORDER BY DATACADASTRO DESC
                                  LIMIT 1", parametros);

            return result.FirstOrDefault();
        }
        #endregion
    }
}
