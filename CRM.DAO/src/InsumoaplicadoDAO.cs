/*
 * Tells whether an applied-input record already exists for a given partner, harvest and property
 * link.
 */
using CRM.DAO.interfaces;
using System;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    public class InsumoaplicadoDAO : AbstractDAO<Entidades.entidades.Insumoaplicado>
    {
        public InsumoaplicadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The partner is not a column of INSUMOAPLICADO, so it is reached through the owning
        /// ATENDIMENTO row. All three ids are bound as parameters.
        /// </summary>
        public bool ExisteInsumoAplicadoOrigemPlantio(long IDParceiro, long IDSafra, long IDVinculoImobiliario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT IA.IDINSUMOAPLICADO,
		                                IA.IDATENDIMENTO,
                                        IA.IDSAFRA,
                                        IA.IDVINCULOIMOBILIARIO,
                                        A.IDPARCEIRO
	                                FROM INSUMOAPLICADO IA
    	                                INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = IA.IDATENDIMENTO
                                    WHERE A.IDPARCEIRO = @IDPARCEIRO
			                        AND IA.IDSAFRA = @IDSAFRA
			                        AND IA.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;

                // The result is true when the first-row read yields a non-null entity, so any
                // matching row counts and extra matches are ignored.
                Object objInsumoAplicado = oSQL.OpenFirstOrDefault<Entidades.entidades.Insumoaplicado>();
                return objInsumoAplicado != null;
            }
        }
    }
}
