/*
 * Lists forest-control rows for one partner by joining TALHAOFISICO through its VINCULOIMOBILIARIO
 * links and their LOCAL to PARCEIRO, adding PROPRIEDADE, species and age-range descriptions. It
 * only reads: each row holds a property description, an area, a species description and an
 * age-range description.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;

using Contexto = CRM.DAO.Contexto;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class ControleFlorestalDAO : AbstractDAO<ControleFlorestal>
    {
        public ControleFlorestalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<ControleFlorestal> GetListaControleFlorestal(long? IDParceiro)
        {
            // The query runs on the DAO's TransactionDB, which the constructor lets default to
            // null, and the using block disposes it once Open returns.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Every join is INNER, so plots without a species/age-range entry or a property
                // link are dropped, and a plot with two links or two entries yields several rows.
                oSQL.SQL = @"SELECT PROPRIEDADE.DESCRICAO AS DESCRICAOPROPRIEDADE,
                                     TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE.AREA AS AREACONTROLE,
                                     TIPODEESPECIEFLORESTAL.DESCRICAO AS DESCRICAOCONTROLE,
                                     FAIXAETARIAESPECIE.DESCRICAO AS FAIXADESCRICAOCONTROLE
                                FROM TALHAOFISICO 
                                INNER JOIN TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE ON TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO
                                INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO ON TALHAOFISICO.IDTALHAOFISICO = VINCULOIMOBILIARIOTALHAOFISICO.IDTALHAOFISICO
                                INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = VINCULOIMOBILIARIOTALHAOFISICO.IDVINCULOIMOBILIARIO
                                INNER JOIN LOCAL ON LOCAL.IDLOCAL=VINCULOIMOBILIARIO.IDLOCAL
                                INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                                INNER JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                INNER JOIN TIPODEESPECIEFLORESTAL ON TIPODEESPECIEFLORESTAL.IDTIPODEESPECIEFLORESTAL = TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE.IDTIPODEESPECIEFLORESTAL
                                INNER JOIN FAIXAETARIAESPECIE ON FAIXAETARIAESPECIE.IDFAIXAETARIAESPECIE = TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE.IDFAIXAETARIAESPECIE
                                WHERE PARCEIRO.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                // Open<ControleFlorestal> receives the columns under the aliases set in the
                // SELECT.
                return oSQL.Open<ControleFlorestal>();
            }
        }
    }
}
