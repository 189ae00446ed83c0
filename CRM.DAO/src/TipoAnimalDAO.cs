/*
 * Stores TIPOANIMAL rows (ID, CODIGO, DESCRICAO) with hand-written SQL; Salvar picks insert or
 * update by first loading the row through Get, while Inserir, Atualizar and Excluir are public so
 * callers can also call them directly without that check. Each method opens and disposes its own
 * ISQLQuery on the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO para a tabela TIPOANIMAL
    /// </summary>
    public class TipoAnimalDAO : AbstractDAO<TipoAnimal>
    {
        /// <summary>
        /// Construtor da classe TipoAnimalDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        /// <param name="Controller"></param>
        public TipoAnimalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(TipoAnimal TipoAnimal)
        {
            // A null from Get means no row has this ID, so the object is inserted with its own
            // IDTipoAnimal; otherwise CODIGO and DESCRICAO are overwritten.
            if (this.Get(TipoAnimal.IDTipoAnimal) == null)
                Inserir(TipoAnimal);
            else
                Atualizar(TipoAnimal);
        }

        public TipoAnimal Get(long IDTipoAnimal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT IDTIPOANIMAL, CODIGO, DESCRICAO FROM TIPOANIMAL WHERE IDTIPOANIMAL = @IDTIPOANIMAL";
                oSQL.ParamByName["IDTIPOANIMAL"] = IDTipoAnimal;

                return oSQL.OpenFirstOrDefault<TipoAnimal>();
            }
        }

        public void Inserir(TipoAnimal TipoAnimal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The caller supplies IDTIPOANIMAL, and calling Inserir directly skips the
                // existence check that Salvar performs.
                oSQL.SQL = "INSERT INTO TIPOANIMAL (IDTIPOANIMAL, CODIGO, DESCRICAO) VALUES (@IDTIPOANIMAL, @CODIGO, @DESCRICAO)";

                oSQL.ParamByName["IDTIPOANIMAL"] = TipoAnimal.IDTipoAnimal;
                oSQL.ParamByName["CODIGO"] = TipoAnimal.Codigo;
                oSQL.ParamByName["DESCRICAO"] = TipoAnimal.Descricao;

                oSQL.ExecSQL();
            }
        }

        public void Atualizar(TipoAnimal TipoAnimal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The key is used only in the WHERE clause, so this method cannot change a row's
                // IDTIPOANIMAL; an ID with no row updates nothing.
                oSQL.SQL = "UPDATE TIPOANIMAL SET CODIGO = @CODIGO, DESCRICAO = @DESCRICAO WHERE IDTIPOANIMAL = @IDTIPOANIMAL";

                oSQL.ParamByName["IDTIPOANIMAL"] = TipoAnimal.IDTipoAnimal;
                oSQL.ParamByName["CODIGO"] = TipoAnimal.Codigo;
                oSQL.ParamByName["DESCRICAO"] = TipoAnimal.Descricao;

                oSQL.ExecSQL();
            }
        }

        public void Excluir(long IDTipoAnimal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "DELETE FROM TIPOANIMAL WHERE IDTIPOANIMAL = @IDTIPOANIMAL";
                oSQL.ParamByName["IDTIPOANIMAL"] = IDTipoAnimal;

                oSQL.ExecSQL();
            }
        }
    }
}
