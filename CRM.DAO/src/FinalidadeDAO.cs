using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe que implementa a persistência da entidade <see cref="Finalidade">Finalidade</see>  
    /// </summary>
    public class FinalidadeDAO : AbstractDAO<Finalidade>
    {
        /// <summary>
        /// Construtor da classe que recebe o objeto de transação com o banco de dados e o controlador de sequências
        /// </summary>
        /// <param name="TransactionDB">Objeto da transação com o banco de dados</param>
        /// <param name="Controller">Controlador de sequências</param>
        /// <param name="LimitResultados">Limitador de resultados obtidos nas pesquisas</param>
        public FinalidadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, Int32 LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }
        /// <summary>
        /// Recupera uma lista de objetos da classe <see cref="Finalidade">Finalidade</see>
        /// </summary>
        /// <returns>Lista de objetos recuperados do banco de dados</returns>
        public List<Finalidade> GetList()
        {
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // There is no WHERE clause, so every purpose row is returned.
                SQLQuery.SQL =
                  @"SELECT
                                 " + GetStringPersistableAttributes("F") + @"
                                FROM
                                 FINALIDADE F";
                return SQLQuery.Open<Finalidade>();
            }
        }

        /// <summary>
        /// Sava o objeto Finalidade no banco de dados
        /// </summary>
        /// <param name="Finalidade">Objeto a ser salvo</param>
        public void Salvar(Finalidade Finalidade)
        {
            // Only a record not yet stored gets a new id and code; an existing record keeps both,
            // so its code never changes on later saves.
            if (!GetGenericExists(Finalidade))
            {
                Finalidade.IDFinalidade = Controller.GetNextID(Finalidade.__TableName);
                // The code comes from the next value of the CODIGO column of the same table,
                // separate from the id sequence.
                Finalidade.Codigo = (long)Controller.GetProxCodigo(Finalidade.__TableName, "CODIGO");
            }
            // New and existing records both go through the same save call.
            SaveChanges(Finalidade);
        }

        /// <summary>
        /// Recupera uma lista de objetos da classe Finalidade a partir de seus ids
        /// </summary>
        /// <param name="listIDs">Lista de ids dos objetos a serem recuperados</param>
        /// <returns>Lista de objetos recuperados do banco de dados</returns>
        public List<Finalidade> GetListByIDs(List<Int64> listIDs)
        {
            // An empty IN () list is not valid SQL, so a null or empty id list returns an empty
            // list without running a query.
            if (listIDs == null || listIDs.Count == 0)
                return new List<Finalidade>();
            using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are joined with commas into the IN list, so ids 3 and 7 become IN (3,7);
                // a repeated id does not repeat a row.
                SQLQuery.SQL =
                  @"SELECT
                                 " + GetStringPersistableAttributes("F") + @"
                                FROM
                                 FINALIDADE F
                                WHERE 
                                 F.IDFINALIDADE IN (" + String.Join(",", listIDs) + ")";
                return SQLQuery.Open<Finalidade>();
            }
        }
    }
}
