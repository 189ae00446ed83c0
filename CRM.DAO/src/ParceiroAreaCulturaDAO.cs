/*
 * Reads AREA rows: the DAO is typed on Area, and its one query finds the row for a given
 * IDPARCEIRO and IDCULTURA pair.
 */
using System;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.DAO.dao;
using CRM.Entidades.entidades;


namespace CRM.DAO.dao
{
    public class ParceiroAreaCulturaDAO : AbstractDAO<Area>
    {
        public ParceiroAreaCulturaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        public Area GetByIDCulturaIDParceiro(Int64 IDCultura, Int64 IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Both IDs are bound parameters. If the pair has several AREA rows, the first one
                // returned is used; if it has none, the default comes back.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM AREA WHERE IDPARCEIRO = @IDPARCEIRO AND IDCULTURA = @IDCULTURA";
                oSQL.ParamByName["IDCULTURA"] = IDCultura;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.OpenFirstOrDefault<Area>();
            }
        }
    }
}
