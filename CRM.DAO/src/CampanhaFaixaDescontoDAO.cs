/*
 * Reads, saves and removes the discount bands of campaigns stored in CAMPANHAFAIXADESCONTO; saving
 * and deleting are delegated to the AbstractDAO base, and each read opens its own query on the
 * constructor's TransactionDB.
 */
using Drarator.Commom;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CampanhaFaixaDescontoDAO : AbstractDAO<CampanhaFaixaDesconto>
    {
        public CampanhaFaixaDescontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Single-row read by the band's id through OpenFirstOrDefault.
        /// </summary>
        public CampanhaFaixaDesconto Get(long IDCampanhaFaixaDesconto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAFAIXADESCONTO
                               WHERE IDCAMPANHAFAIXADESCONTO = @IDCAMPANHAFAIXADESCONTO";

                oSQL.ParamByName["IDCAMPANHAFAIXADESCONTO"] = IDCampanhaFaixaDesconto;

                return oSQL.OpenFirstOrDefault<CampanhaFaixaDesconto>();
            }
        }

        /// <summary>
        /// Returns the bands of one campaign with no ORDER BY, so callers that need them sorted,
        /// for example by band limits, must sort them themselves.
        /// </summary>
        public List<CampanhaFaixaDesconto> GetListPorCampanha(long IDCampanha)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAFAIXADESCONTO
                               WHERE IDCAMPANHA = @IDCAMPANHA";

                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;

                return oSQL.Open<CampanhaFaixaDesconto>();
            }
        }

        public void Salvar(CampanhaFaixaDesconto CampanhaFaixaDesconto)
        {
            this.SaveChanges(CampanhaFaixaDesconto);
        }

        /// <summary>
        /// Deletes by id through the base Remove, without checking which campaign the band belongs
        /// to.
        /// </summary>
        public void Remover(long IDCampanhaFaixaDesconto)
        {
            this.Remove(IDCampanhaFaixaDesconto);
        }
    }
}
