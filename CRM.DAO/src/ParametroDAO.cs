/*
 * Reads data from the PARAMETRO family of tables and saves PARAMETRO rows. The two per-IDFILIAL
 * queries walk from GRUPOPARAMETRO to PARAMETRO and then to either PARAMETROFILIAL or
 * PARAMETROCOMPLEMENTAR, mapping the joined columns into Parametro objects. The other reads return
 * whole tables without any filter. All queries run on the constructor's TransactionDB.
 */
using System;
using System.Collections.Generic;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ParametroDAO : AbstractDAO<Parametro>
    {
        public ParametroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        public List<Parametro> findParametrosDaFilial(Int64 idFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The inner joins drop any PARAMETRO without a GRUPOPARAMETRO match or without a
                // PARAMETROFILIAL row for this IDFILIAL. Only VALOR, NOME and DESCRICAO come back,
                // and DISTINCT folds rows that repeat all three values into one.
                oSQL.SQL = @"SELECT DISTINCT PARAMETROFILIAL.VALOR, 
                                             PARAMETRO.NOME, 
                                             PARAMETROFILIAL.DESCRICAO
                               FROM GRUPOPARAMETRO
                              INNER JOIN PARAMETRO ON GRUPOPARAMETRO.IDGRUPOPARAMETRO = PARAMETRO.IDGRUPOPARAMETRO
                              INNER JOIN PARAMETROFILIAL ON PARAMETRO.IDPARAMETRO = PARAMETROFILIAL.IDPARAMETRO
                              WHERE PARAMETROFILIAL.IDFILIAL = @IDFILIAL";
                oSQL.ParamByName["IDFILIAL"] = idFilial;
                return oSQL.Open<Parametro>();
            }
        }
        public List<Parametro> findParametroComplementarDaFilial(Int64 idFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Follows the same join path as findParametrosDaFilial but ends in
                // PARAMETROCOMPLEMENTAR. It also returns that table's ID and has no DISTINCT, so
                // each PARAMETROCOMPLEMENTAR row for the IDFILIAL comes back once per join match.
                oSQL.SQL = @"SELECT PARAMETROCOMPLEMENTAR.VALOR, 
                                    PARAMETRO.NOME, 
                                    PARAMETROCOMPLEMENTAR.ID,
                                    PARAMETROCOMPLEMENTAR.DESCRICAO 
                               FROM GRUPOPARAMETRO 
                              INNER JOIN PARAMETRO ON GRUPOPARAMETRO.IDGRUPOPARAMETRO = PARAMETRO.IDGRUPOPARAMETRO
                              INNER JOIN PARAMETROCOMPLEMENTAR ON PARAMETRO.IDPARAMETRO = PARAMETROCOMPLEMENTAR.IDPARAMETRO
                              WHERE PARAMETROCOMPLEMENTAR.IDFILIAL = @IDFILIAL";
                oSQL.ParamByName["IDFILIAL"] = idFilial;
                return oSQL.Open<Parametro>();
            }
        }

        public List<Grupoparametro> GetGruposParametro()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Returns every GRUPOPARAMETRO row with the four listed columns.
                // IDGRUPOEMPRESARIAL is selected but not filtered on, so groups for all
                // IDGRUPOEMPRESARIAL values come back.
                oSQL.SQL = @"SELECT IDGRUPOEMPRESARIAL, 
                                    IDGRUPOPARAMETRO, 
                                    DESCRICAO,
                                    CODIGO 
                               FROM GRUPOPARAMETRO";

                return oSQL.Open<Grupoparametro>();
            }
        }
        public List<Parametro> GetParametros()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Returns every PARAMETRO row with all persistable columns, with no filter or
                // ordering.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM PARAMETRO";

                return oSQL.Open<Parametro>();
            }
        }

        /// <summary>
        /// An ID of -1 marks a new parameter, which gets its number before saving. The number comes
        /// from DralaTraController.Instance, not from the Controller passed to the constructor.
        /// </summary>
        public void Salvar(Parametro Parametro)
        {
            if (Parametro.idparametro == -1)
                Parametro.idparametro = DralaTraController.Instance.GetNextID("PARAMETRO", "", TransactionDB: TransactionDB);
            SaveChanges(Parametro);
        }

    }
}
