/*
 * Stores and reads crop-follow-up records in the ACOMPANHAMENTOSAFRA table through SQL run by the
 * inherited Select, Execute and ExecuteScalar helpers. Reads come back newest first, either as a
 * page of rows or as one row by id. A page can be filtered by registration day, either that day
 * and later or that exact day. One method saves a record: a zero id means insert and takes a new
 * id from DralaTra, any other id means update. The other methods delete a record or check whether
 * rows exist, by id, by day or by day and user. Related rows in SAFRADOACOMPANHAMENTO share the
 * IDACOMPANHAMENTOSAFRA key.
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
    public class AcompanhamentoSafraRepository : Repository<AcompanhamentoSafra>, IAcompanhamentoSafraRepository
    {
        /// <summary>
        /// Shared instance, created the first time Instance is read.
        /// </summary>
        private static AcompanhamentoSafraRepository _Instance;

        /// <summary>
        /// Returns the same repository object on every call after the first.
        /// </summary>
        public static AcompanhamentoSafraRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AcompanhamentoSafraRepository();
                }

                return _Instance;
            }
        }

        #region IAcompanhamentoSafraRepository
        /// <summary>
        /// Returns one page of follow-ups joined to USUARIO, so a follow-up whose IDUSUARIO has no
        /// user row is left out. With a null date no WHERE clause is added and all rows are paged.
        /// </summary>
        public List<AcompanhamentoSafra> findAcompanhamentoSafra(DateTime? dataCadastro, int startRowIndex = 0, int maximumRows = 50, bool dataEquals = false)
        {
            // These are positional "?" values and must follow the order of the placeholders in the
            // final SQL. Without a date only LIMIT ?,? remains, so the values are offset then
            // count.
            object[] parameters = new object[] { startRowIndex, maximumRows };
            var condicao = string.Empty;

            if (dataCadastro != null)
            {
                // With a date, the WHERE placeholder comes before LIMIT, so the date goes first.
                // Example: date, 0, 50 returns the 50 newest rows from that day on.
                parameters = new object[] { dataCadastro.Value, startRowIndex, maximumRows };
                // The default (false) matches that day and every later day. True matches only that
                // calendar day, because DATE() drops the time part.
                if (!dataEquals)
                {
                    condicao = " WHERE DATE(A.DATACADASTRO) >= DATE(?) ";
                }
                else
                {
                    condicao = " WHERE DATE(A.DATACADASTRO) = DATE(?) ";
                }                          
            }

            // LIMIT ?,? takes the offset first and the row count second. For example,
            // startRowIndex 100 with maximumRows 50 skips 100 rows and returns the next 50.
            return Select<AcompanhamentoSafra>(@"SELECT 	    A.IDACOMPANHAMENTOSAFRA, 
                                                                    A.DATACADASTRO, 
                                                                    QUANTIDADECHUVA, 
                                                                    TEMPERATURAMIN, 
                                                                    TEMPERATURAMAX, 
                                                                    A.IDUSUARIO
                                                        FROM 	    ACOMPANHAMENTOSAFRA A
                                                        INNER JOIN  USUARIO U ON (A.IDUSUARIO = U.IDUSUARIO) " + condicao + " ORDER BY A.DATACADASTRO DESC LIMIT ?,?", parameters);
        }

        /// <summary>
        /// Looks up one follow-up by its id, with the same user join. Returns the default value
        /// when no row matches.
        /// </summary>
        public AcompanhamentoSafra findAcompanhamentoSafra(long idAcompanhamentoSafra)
        {
            return Select<AcompanhamentoSafra>(@"SELECT        A.IDACOMPANHAMENTOSAFRA, 
                                                                                        A.DATACADASTRO, 
                                                                                        QUANTIDADECHUVA, 
                                                                                        TEMPERATURAMIN, 
                                                                                        TEMPERATURAMAX, 
                                                                                        A.IDUSUARIO
                                                                            FROM 	    ACOMPANHAMENTOSAFRA A
                                                                            INNER JOIN  USUARIO U ON (A.IDUSUARIO = U.IDUSUARIO)
                                                                            WHERE       A.IDACOMPANHAMENTOSAFRA = ?", idAcompanhamentoSafra).FirstOrDefault();
        }

        /// <summary>
        /// Inserts when the id is 0 and updates otherwise. Returns true when Execute reports a
        /// positive count.
        /// </summary>
        public bool InsertOrUpdateAcompanhamentoSafra(AcompanhamentoSafra acompanhamentoSafra)
        {
            int inseriuRegistro;

            object[] parametros = null;

            DCTipoOperacao tipoOperacao = DCTipoOperacao.Update;

            // An id of 0 marks a new record. The object gets its id here, so after the call the
            // caller's instance holds the generated key.
            if (acompanhamentoSafra.idAcompanhamentoSafra == 0)
            {
                acompanhamentoSafra.idAcompanhamentoSafra = DralaTra.getInstance().getNextID("ACOMPANHAMENTOSAFRA");
                // If getNextID yields 0, no id could be reserved, and the method throws before
                // writing anything.
                if (acompanhamentoSafra.idAcompanhamentoSafra.Equals(0L))
                {
                    throw new System.Exception("Não foi possível inserir o registro. Realize uma sincronização.");
                }

                tipoOperacao = DCTipoOperacao.Insert;
            }

            if (tipoOperacao == DCTipoOperacao.Insert)
            {
                // On insert, any date the caller set is replaced with
                // Contexto.Instance.DataHoraAtual. On update, the caller's dataCadastro is written
                // back as given.
                acompanhamentoSafra.dataCadastro = Contexto.Instance.DataHoraAtual;

                parametros = new object[]
                {
                    acompanhamentoSafra.idAcompanhamentoSafra,
                    acompanhamentoSafra.dataCadastro,
                    acompanhamentoSafra.quantidaDeChuva,
                    acompanhamentoSafra.temperaturaMinima,
                    acompanhamentoSafra.temperaturaMaxima,
                    acompanhamentoSafra.idUsuario
                };

                inseriuRegistro = Execute(@"INSERT INTO ACOMPANHAMENTOSAFRA(
                                             IDACOMPANHAMENTOSAFRA, DATACADASTRO, QUANTIDADECHUVA, 
                                             TEMPERATURAMIN, TEMPERATURAMAX, IDUSUARIO)
                                     VALUES (?, ?, ?, ?, ?, ?)", parametros);
            }
            else
            {
                // The id appears twice: once for the SET list and once more for the final WHERE
                // placeholder.
                parametros = new object[]
                {
                    acompanhamentoSafra.idAcompanhamentoSafra,
                    acompanhamentoSafra.dataCadastro,
                    acompanhamentoSafra.quantidaDeChuva,
                    acompanhamentoSafra.temperaturaMinima,
                    acompanhamentoSafra.temperaturaMaxima,
                    acompanhamentoSafra.idUsuario,
                    acompanhamentoSafra.idAcompanhamentoSafra
                };

                inseriuRegistro = Execute(@"UPDATE ACOMPANHAMENTOSAFRA
                                       SET IDACOMPANHAMENTOSAFRA = ?,
                                           DATACADASTRO = ?,
                                           QUANTIDADECHUVA = ?,
                                           TEMPERATURAMIN = ?,
                                           TEMPERATURAMAX = ?,
                                           IDUSUARIO = ?
                                     WHERE IDACOMPANHAMENTOSAFRA = ?", parametros);
            }

            // An UPDATE for an id with no row affects nothing, so the method returns false instead
            // of inserting.
            return inseriuRegistro > 0;
        }

        /// <summary>
        /// Returns false when no row has that id. SAFRADOACOMPANHAMENTO rows that point to this id
        /// are not touched here.
        /// </summary>
        public bool deleteAcompanhamentoSafra(long idacompanhamentosafra)
        {
            return Execute(@"DELETE FROM ACOMPANHAMENTOSAFRA WHERE IDACOMPANHAMENTOSAFRA = ?",
                           idacompanhamentosafra) > 0;
        }

        /// <summary>
        /// True when at least one SAFRADOACOMPANHAMENTO row refers to this follow-up.
        /// </summary>
        public bool ValidaSafraDoAcompanhamento(long idacompanhamentosafra)
        {
            return ExecuteScalar<int>(@"SELECT 1 FROM SAFRADOACOMPANHAMENTO WHERE IDACOMPANHAMENTOSAFRA = ? ", idacompanhamentosafra) > 0;
        }

        /// <summary>
        /// The date is sent as a "yyyy-MM-dd" string and compared with DATE(DATACADASTRO), so only
        /// the day counts. A null dataCadastro throws on .Value.
        /// </summary>
        public bool findAcompanhamentoSafraData(DateTime? dataCadastro)
        {
            return ExecuteScalar<int>(@"SELECT 1 FROM ACOMPANHAMENTOSAFRA WHERE DATE(DATACADASTRO) = DATE(?)", dataCadastro.Value.ToString("yyyy-MM-dd")) > 0;
        }

        /// <summary>
        /// Same day check, but limited to rows owned by idUsuario. The day string is the first
        /// parameter and the user id the second.
        /// </summary>
        public bool findAcompanhamentoSafraData(DateTime? dataCadastro, long idUsuario)
        {
            var parameters = new object[] { dataCadastro.Value.ToString("yyyy-MM-dd"), idUsuario };

            return ExecuteScalar<int>(@"SELECT 1 FROM ACOMPANHAMENTOSAFRA WHERE DATE(DATACADASTRO) = DATE(?) AND IDUSUARIO = ?", parameters) > 0;
        }
        #endregion
    }
}
