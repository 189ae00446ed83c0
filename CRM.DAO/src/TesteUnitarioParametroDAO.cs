/*
 * Reads and writes TESTEUNITARIOPARAMETRO with hand-written SQL. The read methods share the column
 * list built by GetSQLSelectTabelaParametro. Salvar chooses between insert and update by first
 * asking GetExists whether the ID is already stored. The INSERT writes IDTesteUnitarioParametro
 * explicitly, so the caller sets the key before saving. Every method opens and disposes its own
 * ISQLQuery on the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO para a tabela TESTEUNITARIOPARAMETRO
    /// </summary>
    public class TesteUnitarioParametroDAO : AbstractDAO<TesteUnitarioParametro>
    {
        /// <summary>
        /// Construtor da classe TesteUnitarioParametroDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        /// <param name="Controller"></param>
        public TesteUnitarioParametroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Método para buscar um objeto TesteUnitarioParametro
        /// </summary>
        /// <param name="IDTesteUnitarioParametro"></param>
        /// <returns></returns>
        public TesteUnitarioParametro Get(long IDTesteUnitarioParametro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No alias is passed, so every column is qualified with the table name itself.
                oSQL.SQL = $@"SELECT 
	                            {this.GetSQLSelectTabelaParametro()}
                            FROM 
	                            TESTEUNITARIOPARAMETRO
                            WHERE
	                            IDTESTEUNITARIOPARAMETRO = @IDTESTEUNITARIOPARAMETRO";

                oSQL.ParamByName["IDTESTEUNITARIOPARAMETRO"] = IDTesteUnitarioParametro;
                return oSQL.OpenFirstOrDefault<TesteUnitarioParametro>();
            }
        }

        public bool GetExists(long IDTesteUnitarioParametro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Selects only the key; the row is mapped to TesteUnitarioParametro only so it can
                // be tested for null, so no other column needs loading.
                oSQL.SQL = $@"SELECT IDTESTEUNITARIOPARAMETRO
                            FROM 
	                            TESTEUNITARIOPARAMETRO
                            WHERE
	                            IDTESTEUNITARIOPARAMETRO = @IDTESTEUNITARIOPARAMETRO";

                oSQL.ParamByName["IDTESTEUNITARIOPARAMETRO"] = IDTesteUnitarioParametro;
                return oSQL.OpenFirstOrDefault<TesteUnitarioParametro>() != null;
            }
        }

        public TesteUnitarioParametro GetByTag(string Tag)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No % is added, unlike the ILIKE search in the category DAO, so the tag must
                // match the whole TAG value unless it contains % or _ itself. When several rows
                // match, only the first is returned.
                oSQL.SQL = $@"SELECT 
	                            {this.GetSQLSelectTabelaParametro()}
                            FROM 
	                            TESTEUNITARIOPARAMETRO
                            WHERE
	                            TAG LIKE @TAG";
                // A null tag is bound as an empty string, so only rows with an empty TAG match; a
                // NULL TAG never satisfies LIKE.
                oSQL.ParamByName["TAG"] = Tag ?? string.Empty;

                return oSQL.OpenFirstOrDefault<TesteUnitarioParametro>();
            }
        }

        public List<TesteUnitarioParametro> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT 
	                            {this.GetSQLSelectTabelaParametro()}
                            FROM 
	                            TESTEUNITARIOPARAMETRO";

                return oSQL.Open<TesteUnitarioParametro>();
          }
        }

        private string GetSQLSelectTabelaParametro(string Alias = null)
        {
            // A null, empty or whitespace alias falls back to the table name. With Alias "T" the
            // result reads "T.IDTESTEUNITARIOPARAMETRO, T.TAG, …", ready for a query that aliases
            // the table.
            if (string.IsNullOrWhiteSpace(Alias))
                Alias = "TESTEUNITARIOPARAMETRO";

            return $@"  {Alias}.IDTESTEUNITARIOPARAMETRO, 
	                    {Alias}.TAG, 
	                    {Alias}.DESCRICAO, 
	                    {Alias}.IDTESTEUNITARIOCATEGORIAPARAMETRO, 
	                    {Alias}.NOMECLASSETESTE, 
	                    {Alias}.TABELA, 
	                    {Alias}.VALORID ";
        }

        public void Salvar(TesteUnitarioParametro TesteUnitarioParametro)
        {
            // The save takes two round trips: an existence check, then the write. For example, ID
            // 40 with no stored row goes to Inserir, and a later save of ID 40 goes to Atualizar.
            if (GetExists(TesteUnitarioParametro.IDTesteUnitarioParametro) == false)
                Inserir(TesteUnitarioParametro);
            else
                Atualizar(TesteUnitarioParametro);
        }

        /// <summary>
        /// Overwrites all six non-key columns with the object's current values, so a property left
        /// unset on the object is written as it stands.
        /// </summary>
        private void Atualizar(TesteUnitarioParametro TesteUnitarioParametro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"UPDATE TESTEUNITARIOPARAMETRO SET
                                TAG = @TAG,
                                DESCRICAO = @DESCRICAO,
                                IDTESTEUNITARIOCATEGORIAPARAMETRO = @IDTESTEUNITARIOCATEGORIAPARAMETRO,
                                NOMECLASSETESTE = @NOMECLASSETESTE,
                                TABELA = @TABELA,
                                VALORID = @VALORID
                            WHERE IDTESTEUNITARIOPARAMETRO = @IDTESTEUNITARIOPARAMETRO";

                oSQL.ParamByName["IDTESTEUNITARIOPARAMETRO"] = TesteUnitarioParametro.IDTesteUnitarioParametro;
                oSQL.ParamByName["TAG"] = TesteUnitarioParametro.Tag;
                oSQL.ParamByName["DESCRICAO"] = TesteUnitarioParametro.Descricao;
                oSQL.ParamByName["IDTESTEUNITARIOCATEGORIAPARAMETRO"] = TesteUnitarioParametro.IDTesteUnitarioCategoriaParametro;
                oSQL.ParamByName["NOMECLASSETESTE"] = TesteUnitarioParametro.NomeClasseTeste;
                oSQL.ParamByName["TABELA"] = TesteUnitarioParametro.Tabela;
                oSQL.ParamByName["VALORID"] = TesteUnitarioParametro.ValorID;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// The key is supplied by the object rather than generated in this statement, which is why
        /// Salvar must first decide whether the row exists.
        /// </summary>
        private void Inserir(TesteUnitarioParametro TesteUnitarioParametro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"INSERT INTO TESTEUNITARIOPARAMETRO ( IDTESTEUNITARIOPARAMETRO, TAG, DESCRICAO, IDTESTEUNITARIOCATEGORIAPARAMETRO, NOMECLASSETESTE, TABELA, VALORID)
                                                                 VALUES (@IDTESTEUNITARIOPARAMETRO,@TAG,@DESCRICAO,@IDTESTEUNITARIOCATEGORIAPARAMETRO,@NOMECLASSETESTE,@TABELA,@VALORID)";

                oSQL.ParamByName["IDTESTEUNITARIOPARAMETRO"] = TesteUnitarioParametro.IDTesteUnitarioParametro;
                oSQL.ParamByName["TAG"] = TesteUnitarioParametro.Tag;
                oSQL.ParamByName["DESCRICAO"] = TesteUnitarioParametro.Descricao;
                oSQL.ParamByName["IDTESTEUNITARIOCATEGORIAPARAMETRO"] = TesteUnitarioParametro.IDTesteUnitarioCategoriaParametro;
                oSQL.ParamByName["NOMECLASSETESTE"] = TesteUnitarioParametro.NomeClasseTeste;
                oSQL.ParamByName["TABELA"] = TesteUnitarioParametro.Tabela;
                oSQL.ParamByName["VALORID"] = TesteUnitarioParametro.ValorID;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// At the SQL level, a DELETE whose ID matches no row simply affects zero rows.
        /// </summary>
        public void Excluir(long IDTesteUnitarioParametro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "DELETE FROM TESTEUNITARIOPARAMETRO WHERE IDTESTEUNITARIOPARAMETRO = @IDTESTEUNITARIOPARAMETRO";
                oSQL.ParamByName["IDTESTEUNITARIOPARAMETRO"] = IDTesteUnitarioParametro;
                oSQL.ExecSQL();
            }
        }
    }
}
