/*
 * Reads and writes rows of the PVEXCECAOTABELAPRECO table through query objects from
 * Contexto.Util.SQLQueryNewInstance, each opened in a using block on the DAO's TransactionDB. The
 * lookups fetch one row by key, list the rows registered by the current user in the current
 * business group, or test whether a row whose validity window covers now applies to a product or
 * product class through PVEXCECAOTABELAPRECOITEM. Salvar chooses between insert and update by
 * calling Get first. Inserir fills the key, code, user, group and registration time from
 * Controller and Contexto.Instance before binding them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using static Drarator.Commom.TZ;

namespace CRM.DAO.dao
{
    public class PVExcecaoTabelaPrecoDAO : AbstractDAO<CRM.Entidades.entidades.PVExcecaoTabelaPreco>
    {
        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO. Inserir calls
        /// Controller.GetNextID and GetProxCodigo, so saving a new row needs a non-null Controller.
        /// </summary>
        public PVExcecaoTabelaPrecoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns the row with this key through OpenFirstOrDefault. Salvar treats a null result as
        /// "not stored yet".
        /// </summary>
        public Entidades.entidades.PVExcecaoTabelaPreco Get(long IDPVExcecaoTabelaPreco)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT 
	                            IDPVEXCECAOTABELAPRECO, 
	                            IDGRUPOEMPRESARIAL, 
	                            CODIGO, 
	                            DESCRICAO, 
	                            DATAHORAINICIOVIGENCIA, 
	                            DATAHORAFIMVIGENCIA, 
	                            IDUSUARIOCADASTRO, 
	                            DATAHORACADASTRO, 
	                            CHAVEERP
                            FROM 
	                            PVEXCECAOTABELAPRECO EXC
                            WHERE
	                            EXC.IDPVEXCECAOTABELAPRECO = @IDPVEXCECAOTABELAPRECO";
                oSQL.ParamByName["IDPVEXCECAOTABELAPRECO"] = IDPVExcecaoTabelaPreco;

                return oSQL.OpenFirstOrDefault<CRM.Entidades.entidades.PVExcecaoTabelaPreco>();
            }            
        }

        /// <summary>
        /// Lists only the rows whose group and registering user match Contexto.Instance, newest
        /// registration first, with a computed VIGENTE column added.
        /// </summary>
        public List<Entidades.entidades.PVExcecaoTabelaPreco> GetPVExcecaoTabelaPreco()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // VIGENTE is the TXT_SIM() text when now lies between start and end, and TXT_NAO()
                // otherwise. A null end is replaced by CURRENT_TIMESTAMP, so the window stays
                // open. Example: start yesterday and end null gives TXT_SIM(); start tomorrow
                // gives TXT_NAO(). Both texts are written into the SQL as quoted literals, not
                // bound as parameters.
                oSQL.SQL = $@"SELECT 
	                            IDPVEXCECAOTABELAPRECO, 
	                            IDGRUPOEMPRESARIAL, 
	                            CODIGO, 
	                            DESCRICAO, 
                                CASE WHEN CURRENT_TIMESTAMP BETWEEN EXC.DATAHORAINICIOVIGENCIA AND COALESCE(EXC.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                     THEN '{TXT_SIM()}'
                                        ELSE
                                     '{TXT_NAO()}'  END AS VIGENTE,
	                            DATAHORAINICIOVIGENCIA, 
	                            DATAHORAFIMVIGENCIA, 
	                            IDUSUARIOCADASTRO, 
	                            DATAHORACADASTRO, 
	                            CHAVEERP
                            FROM 
	                            PVEXCECAOTABELAPRECO EXC
                               WHERE EXC.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND
                                     EXC.IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO
                              ORDER BY EXC.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = Contexto.Instance.IDUsuario;

                return oSQL.Open<CRM.Entidades.entidades.PVExcecaoTabelaPreco>();
            }
        }

        /// <summary>
        /// Finds an exception valid now that has an item for the given product class. The join can
        /// yield one row per matching item, and the query has no ORDER BY, so the row
        /// OpenFirstOrDefault returns is whichever one the database sends first.
        /// </summary>
        public Entidades.entidades.PVExcecaoTabelaPreco GetVigenteByClasseProduto(long IDClasseDeProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The window test here compares against CURRENT_DATE rather than
                // CURRENT_TIMESTAMP. A null end date again means the window has no end.
                oSQL.SQL = $@"SELECT 
	                            EXC.IDPVEXCECAOTABELAPRECO, 
	                            EXC.IDGRUPOEMPRESARIAL, 
	                            EXC.CODIGO, 
	                            EXC.DESCRICAO, 
	                            EXC.DATAHORAINICIOVIGENCIA, 
	                            EXC.DATAHORAFIMVIGENCIA, 
	                            EXC.IDUSUARIOCADASTRO, 
	                            EXC.DATAHORACADASTRO, 
	                            EXC.CHAVEERP
                            FROM 
	                            PVEXCECAOTABELAPRECO EXC
	                            JOIN PVEXCECAOTABELAPRECOITEM EXCITEM
		                            ON EXCITEM.IDPVEXCECAOTABELAPRECO = EXC.IDPVEXCECAOTABELAPRECO
                            WHERE
	                            CURRENT_DATE BETWEEN EXC.DATAHORAINICIOVIGENCIA AND COALESCE(EXC.DATAHORAFIMVIGENCIA, CURRENT_DATE)
	                            AND EXCITEM.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";

                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;

                return oSQL.OpenFirstOrDefault<Entidades.entidades.PVExcecaoTabelaPreco>();
            }
        }

        /// <summary>
        /// Answers whether any currently valid exception reaches the product through its product
        /// classes. The count is of joined rows, so any value above zero means true.
        /// </summary>
        public bool GetExistsVigenteByProduto(long IDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetExistsVigenteByProduto(IDProduto, oSQL);

                return oSQL.OpenFirstOrDefault<int>() > 0;
            }
        }
        /// <summary>
        /// Asynchronous twin of GetExistsVigenteByProduto. Both build their query with
        /// PreparaSQLGetExistsVigenteByProduto, so a change there affects both.
        /// </summary>
        public async Task<bool> GetExistsVigenteByProdutoAsync(long IDProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetExistsVigenteByProduto(IDProduto, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<int>() > 0;
            }
        }

        /// <summary>
        /// Sets the SQL and the IDPRODUTO parameter on the caller's query object without opening
        /// it. The joins run from exception to item to PRODUTOCLASSE by product class, and the
        /// result is then filtered by product. The dates are wrapped in DATETIME() before the
        /// window test, and a null end means the window is open-ended.
        /// </summary>
        private void PreparaSQLGetExistsVigenteByProduto(long IDProduto, interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
                                COUNT(EXC.IDPVEXCECAOTABELAPRECO)
                            FROM 
                            PVEXCECAOTABELAPRECO EXC 
                            INNER JOIN PVEXCECAOTABELAPRECOITEM EXCITEM ON EXCITEM.IDPVEXCECAOTABELAPRECO = EXC.IDPVEXCECAOTABELAPRECO
                        INNER JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = EXCITEM.IDCLASSEDEPRODUTO
                            WHERE
                            CURRENT_TIMESTAMP BETWEEN DATETIME(EXC.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(EXC.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                AND PC.IDPRODUTO = @IDPRODUTO";
            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
        }

        /// <summary>
        /// Upserts by key: when the lookup misses, the row is inserted with a fresh key and code;
        /// otherwise it is updated. The boolean from Inserir or Atualizar is discarded, so the
        /// caller gets no row count.
        /// </summary>
        public void Salvar(Entidades.entidades.PVExcecaoTabelaPreco pvexcecaotabelapreco)
        {
            if (Get(pvexcecaotabelapreco.IDPVExcecaoTabelaPreco) == null)
                Inserir(pvexcecaotabelapreco);
            else
                Atualizar(pvexcecaotabelapreco);
        }

        /// <summary>
        /// Overwrites the entity's key, code, registering user, group and registration time, so the
        /// caller's object carries the stored values afterwards. CHAVEERP is not in the column
        /// list. Returns true when exactly one row was inserted.
        /// </summary>
        private bool Inserir(Entidades.entidades.PVExcecaoTabelaPreco pvexcecaotabelapreco)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"INSERT INTO PVEXCECAOTABELAPRECO ( IDPVEXCECAOTABELAPRECO, IDGRUPOEMPRESARIAL, CODIGO, DESCRICAO, DATAHORAINICIOVIGENCIA, DATAHORAFIMVIGENCIA, IDUSUARIOCADASTRO, DATAHORACADASTRO)
                                                                VALUES (@IDPVEXCECAOTABELAPRECO,@IDGRUPOEMPRESARIAL,@CODIGO,@DESCRICAO,@DATAHORAINICIOVIGENCIA,@DATAHORAFIMVIGENCIA,@IDUSUARIOCADASTRO,@DATAHORACADASTRO)";

                // The key and code must be assigned before the bindings below, because those
                // bindings read the values back from the entity.
                pvexcecaotabelapreco.IDPVExcecaoTabelaPreco = Controller.GetNextID("PVEXCECAOTABELAPRECO");
                pvexcecaotabelapreco.Codigo = Controller.GetProxCodigo("PVEXCECAOTABELAPRECO", "CODIGO");
                pvexcecaotabelapreco.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                pvexcecaotabelapreco.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                pvexcecaotabelapreco.DataHoraCadastro = Contexto.Instance.DataHoraAtual;

                oSQL.ParamByName["IDPVEXCECAOTABELAPRECO"] = pvexcecaotabelapreco.IDPVExcecaoTabelaPreco;
                oSQL.ParamByName["CODIGO"] = pvexcecaotabelapreco.Codigo;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = pvexcecaotabelapreco.IDUsuarioCadastro;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = pvexcecaotabelapreco.IDGrupoEmpresarial;
                oSQL.ParamByName["DESCRICAO"] = pvexcecaotabelapreco.Descricao;
                oSQL.ParamByName["DATAHORAINICIOVIGENCIA"] = pvexcecaotabelapreco.DataHoraInicioVigencia;
                oSQL.ParamByName["DATAHORAFIMVIGENCIA"] = pvexcecaotabelapreco.DataHoraFimVigencia;
                oSQL.ParamByName["DATAHORACADASTRO"] = pvexcecaotabelapreco.DataHoraCadastro;

                return oSQL.ExecSQL() == 1;
            }
        }
        /// <summary>
        /// Updates the group, description, validity window and registering user for the row with
        /// the entity's key. CODIGO and DATAHORACADASTRO are absent from the SET list and keep
        /// their stored values. Returns true when exactly one row changed.
        /// </summary>
        private bool Atualizar(Entidades.entidades.PVExcecaoTabelaPreco pvexcecaotabelapreco)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"UPDATE PVEXCECAOTABELAPRECO SET
                                        IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL,
                                        DESCRICAO = @DESCRICAO,
                                        DATAHORAINICIOVIGENCIA = @DATAHORAINICIOVIGENCIA,
                                        DATAHORAFIMVIGENCIA = @DATAHORAFIMVIGENCIA,
                                        IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO
                                    WHERE IDPVEXCECAOTABELAPRECO = @IDPVEXCECAOTABELAPRECO";
                oSQL.ParamByName["IDPVEXCECAOTABELAPRECO"] = pvexcecaotabelapreco.IDPVExcecaoTabelaPreco;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = pvexcecaotabelapreco.IDGrupoEmpresarial;
                oSQL.ParamByName["DESCRICAO"] = pvexcecaotabelapreco.Descricao;
                oSQL.ParamByName["DATAHORAINICIOVIGENCIA"] = pvexcecaotabelapreco.DataHoraInicioVigencia;
                oSQL.ParamByName["DATAHORAFIMVIGENCIA"] = pvexcecaotabelapreco.DataHoraFimVigencia;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = pvexcecaotabelapreco.IDUsuarioCadastro;
                oSQL.ParamByName["DATAHORACADASTRO"] = pvexcecaotabelapreco.DataHoraCadastro;

                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Deletes the row with this key. The affected-row count is ignored, so an unknown key
        /// leads to no change and no signal.
        /// </summary>
        public void Excluir(long IDPVExcecaoTabelaPreco)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"DELETE FROM PVEXCECAOTABELAPRECO WHERE IDPVEXCECAOTABELAPRECO = @IDPVEXCECAOTABELAPRECO";
                oSQL.ParamByName["IDPVEXCECAOTABELAPRECO"] = IDPVExcecaoTabelaPreco;
                oSQL.ExecSQL();
            }
        }
    }
}
