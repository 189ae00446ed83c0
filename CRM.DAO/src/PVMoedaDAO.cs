/*
 * Reads and writes PVMOEDA rows, each holding a code, a description, three symbol columns, a
 * prefix position, an active flag and who registered it and when. Salvar picks between Inserir and
 * Atualizar by first loading the row by key, so every save is one read plus one write. The
 * active-list query exists in sync and async forms with the same hand-written SQL. Each method
 * opens its own query object from Contexto.Util, bound to the DAO's TransactionDB.
 */
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public class PVMoedaDAO : AbstractDAO<Entidades.entidades.PVMoeda>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to AbstractDAO; the TransactionDB member
        /// used by every query below comes from there.
        /// </summary>
        public PVMoedaDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Upsert by key: the caller must set IDPVMoeda first, because Inserir writes that value as
        /// the key. Example: an entity with IDPVMoeda 5 that Get(5) cannot find is inserted as row
        /// 5; if row 5 exists, all its columns are overwritten.
        /// </summary>
        public void Salvar(Entidades.entidades.PVMoeda PVMoeda)
        {
            if (Get(PVMoeda.IDPVMoeda) == null)
            {
                Inserir(PVMoeda);
            }
            else
            {
                Atualizar(PVMoeda);
            }
        }
        /// <summary>
        /// Single-row lookup through the base class's GetGeneric; Salvar treats a null result as
        /// "no row with this key".
        /// </summary>
        public Entidades.entidades.PVMoeda Get(long IDPVMoeda)
        {
            return GetGeneric(IDPVMoeda);
        }
        public async System.Threading.Tasks.Task<Entidades.entidades.PVMoeda> GetAsync(long IDPVMoeda)
        {
            return await GetGenericAsync(IDPVMoeda);
        }
        /// <summary>
        /// Lists active rows. COALESCE turns a NULL ATIVO into 1, so unflagged rows count as
        /// active: NULL → 1 → kept, 0 → dropped. The column list is written out by hand, so a new
        /// entity column must be added here and in GetListAtivasAsync.
        /// </summary>
        public List<Entidades.entidades.PVMoeda> GetListAtivas()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT PM.IDPVMOEDA,	                                
	                                 PM.CODIGO,
	                                 PM.DESCRICAO,
	                                 PM.SIMBOLO,
	                                 PM.SIMBOLOAGRUPAMENTO,
	                                 PM.SIMBOLODECIMAL,
	                                 PM.ATIVO,
	                                 PM.IDUSUARIOCADASTRO,
	                                 PM.DATAHORACADASTRO,
                                     PM.POSICAOPREFIXO
                               FROM PVMOEDA PM
                              WHERE COALESCE(PM.ATIVO, 1) = 1";

                return oSQL.Open<Entidades.entidades.PVMoeda>();
            }
        }
        public async System.Threading.Tasks.Task<List<Entidades.entidades.PVMoeda>> GetListAtivasAsync()
        {
            // The await sits inside the using block, so the query object is disposed only after
            // OpenAsync has finished.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT PM.IDPVMOEDA,	                                
	                                 PM.CODIGO,
	                                 PM.DESCRICAO,
	                                 PM.SIMBOLO,
	                                 PM.SIMBOLOAGRUPAMENTO,
	                                 PM.SIMBOLODECIMAL,
	                                 PM.ATIVO,
	                                 PM.IDUSUARIOCADASTRO,
	                                 PM.DATAHORACADASTRO,
                                     PM.POSICAOPREFIXO
                               FROM PVMOEDA PM
                              WHERE COALESCE(PM.ATIVO, 1) = 1";

                return await oSQL.OpenAsync<Entidades.entidades.PVMoeda>();
            }
        }

        /// <summary>
        /// Binds all ten columns by name, including the caller-supplied key, and returns true only
        /// when ExecSQL reports exactly one affected row.
        /// </summary>
        bool Inserir(Entidades.entidades.PVMoeda PVMoeda)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"INSERT
                                    INTO PVMoeda (IDPVMOEDA,		                                                            
		                                          CODIGO,
		                                          DESCRICAO,	
                                                  SIMBOLO,
                                                  SIMBOLOAGRUPAMENTO,
                                                  SIMBOLODECIMAL,
                                                  ATIVO,
		                                          IDUSUARIOCADASTRO,
		                                          DATAHORACADASTRO,
                                                  POSICAOPREFIXO)
	                              VALUES (@IDPVMOEDA,
	                                      @CODIGO,
	                                      @DESCRICAO,	
                                          @SIMBOLO,
                                          @SIMBOLOAGRUPAMENTO,
                                          @SIMBOLODECIMAL,
                                          @ATIVO,
	                                      @IDUSUARIOCADASTRO,
	                                      @DATAHORACADASTRO,
                                          @POSICAOPREFIXO)";

                // Parameters are matched by name, so their order here need not follow the
                // statement; POSICAOPREFIXO is bound second but listed last in the SQL.
                oSQL.ParamByName["IDPVMOEDA"] = PVMoeda.IDPVMoeda;
                oSQL.ParamByName["POSICAOPREFIXO"] = PVMoeda.Posicaoprefixo;
                oSQL.ParamByName["CODIGO"] = PVMoeda.Codigo;
                oSQL.ParamByName["DESCRICAO"] = PVMoeda.Descricao;
                oSQL.ParamByName["SIMBOLO"] = PVMoeda.Simbolo;
                oSQL.ParamByName["SIMBOLOAGRUPAMENTO"] = PVMoeda.SimboloAgrupamento;
                oSQL.ParamByName["SIMBOLODECIMAL"] = PVMoeda.SimboloDecimal;
                oSQL.ParamByName["ATIVO"] = PVMoeda.Ativo;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = PVMoeda.IDUsuarioCadastro;
                oSQL.ParamByName["DATAHORACADASTRO"] = PVMoeda.DataHoraCadastro;

                return (oSQL.ExecSQL() == 1);
            }
        }
        /// <summary>
        /// Overwrites every column of the row matching IDPVMoeda, including IDUSUARIOCADASTRO and
        /// DATAHORACADASTRO, so the entity must carry the stored values for those or they are
        /// replaced. A key matching no row gives false.
        /// </summary>
        bool Atualizar(Entidades.entidades.PVMoeda PVMoeda)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"UPDATE PVMOEDA
                                     SET IDPVMOEDA = @IDPVMOEDA,
                                    	 CODIGO = @CODIGO,	                                                            
		                                 DESCRICAO = @DESCRICAO,      
                                         SIMBOLO = @SIMBOLO,
                                         SIMBOLOAGRUPAMENTO = @SIMBOLOAGRUPAMENTO,
                                         SIMBOLODECIMAL = @SIMBOLODECIMAL,
                                         ATIVO = @ATIVO,
		                                 IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO,
                                         DATAHORACADASTRO = @DATAHORACADASTRO,
                                         POSICAOPREFIXO = @POSICAOPREFIXO
                                  WHERE IDPVMOEDA = @IDPVMOEDA";

                oSQL.ParamByName["IDPVMOEDA"] = PVMoeda.IDPVMoeda;
                oSQL.ParamByName["POSICAOPREFIXO"] = PVMoeda.Posicaoprefixo;
                oSQL.ParamByName["CODIGO"] = PVMoeda.Codigo;
                oSQL.ParamByName["DESCRICAO"] = PVMoeda.Descricao;
                oSQL.ParamByName["SIMBOLO"] = PVMoeda.Simbolo;
                oSQL.ParamByName["SIMBOLOAGRUPAMENTO"] = PVMoeda.SimboloAgrupamento;
                oSQL.ParamByName["SIMBOLODECIMAL"] = PVMoeda.SimboloDecimal;
                oSQL.ParamByName["ATIVO"] = PVMoeda.Ativo;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = PVMoeda.IDUsuarioCadastro;
                oSQL.ParamByName["DATAHORACADASTRO"] = PVMoeda.DataHoraCadastro;

                return (oSQL.ExecSQL() == 1);
            }
        }

        /// <summary>
        /// The IDs are joined into the IN list as text rather than bound: [3, 7] becomes "IN
        /// (3,7)", and an empty sequence becomes "IN ()". Repeated IDs still return each row once.
        /// </summary>
        public List<Entidades.entidades.PVMoeda> GetListByListIDsPVMoeda(IEnumerable<long> listIdsPVMoeda)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PM")}
                               FROM PVMOEDA PM
                              WHERE PM.IDPVMOEDA IN ({string.Join(",", listIdsPVMoeda)})";

                return oSQL.Open<Entidades.entidades.PVMoeda>();
            }
        }

        /// <summary>
        /// The affected-row count is not checked, so deleting an absent ID completes without any
        /// signal.
        /// </summary>
        public void Excluir(long IDPVMoeda)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "DELETE FROM PVMOEDA WHERE IDPVMOEDA = @IDPVMOEDA";
                oSQL.ParamByName["IDPVMOEDA"] = IDPVMoeda;
                oSQL.ExecSQL();
            }
        }
    }
}
