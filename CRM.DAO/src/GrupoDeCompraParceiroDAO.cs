/*
 * Reads and saves the GRUPODECOMPRAPARCEIRO rows that link partners to purchase groups. Each
 * method uses a query object from Contexto.Util that is bound to the DAO's TransactionDB and
 * disposed when the method ends. Most reads have a blocking form and a Task-returning form that
 * build the same SQL and differ only in calling Open or OpenAsync. The two reads of currently
 * valid links share one private method that fills in the SQL before the query runs. Saving gives
 * an entity a new ID from Controller only when it still carries -1, then hands it to the base
 * SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;


namespace CRM.DAO.dao
{
    public class GrupoDeCompraParceiroDAO : AbstractDAO<GrupoDeCompraParceiro>
    {
        public GrupoDeCompraParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { 
        }
        public List<GrupoDeCompraParceiro> GetListByIDGrupoDeCompra(long IDGrupoDeCompra)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM GRUPODECOMPRAPARCEIRO
                                WHERE IDGRUPODECOMPRA = @IDGRUPODECOMPRA";
                oSQL.ParamByName["IDGRUPODECOMPRA"] = IDGrupoDeCompra;
                return oSQL.Open<GrupoDeCompraParceiro>();
            }
        }

        public async Task<List<GrupoDeCompraParceiro>> GetListByIDGrupoDeCompraAsync(long IDGrupoDeCompra)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM GRUPODECOMPRAPARCEIRO
                                WHERE IDGRUPODECOMPRA = @IDGRUPODECOMPRA";
                oSQL.ParamByName["IDGRUPODECOMPRA"] = IDGrupoDeCompra;
                return await oSQL.OpenAsync<GrupoDeCompraParceiro>();
            }
        }

        /// <summary>
        /// -1 marks a link not yet stored, so only then does Controller.GetNextID draw a new ID for
        /// GRUPODECOMPRAPARCEIRO inside the same TransactionDB. Any other ID reaches SaveChanges
        /// unchanged.
        /// </summary>
        public void Salvar(GrupoDeCompraParceiro GrupoDeCompraParceiro)
        {
            if (GrupoDeCompraParceiro.IDGrupoDeCompraParceiro == -1)
                GrupoDeCompraParceiro.IDGrupoDeCompraParceiro = Controller.GetNextID("GRUPODECOMPRAPARCEIRO", TransactionDB: TransactionDB);
            SaveChanges(GrupoDeCompraParceiro);
        }

        public async Task SalvarAsync(GrupoDeCompraParceiro GrupoDeCompraParceiro)
        {
            if (GrupoDeCompraParceiro.IDGrupoDeCompraParceiro == -1)
                GrupoDeCompraParceiro.IDGrupoDeCompraParceiro = Controller.GetNextID("GRUPODECOMPRAPARCEIRO", TransactionDB: TransactionDB);
            await SaveChangesAsync(GrupoDeCompraParceiro);
        }
        /// <summary>
        /// Delegates deletion by key to the base Remove.
        /// </summary>
        public void Remover(long IDGrupoDeCompraParceiro)
        {
            Remove(IDGrupoDeCompraParceiro);
        }

        /// <summary>
        /// Lists the IDs of groups in which the partner is either the group's own IDPARCEIRO or a
        /// member row. Because of the inner join, a group with no member rows is left out even when
        /// the partner owns it. A group can also repeat once per joined row: a group owned by the
        /// partner with two member rows yields its ID twice.
        /// </summary>
        public List<long> GetGruposDeCompraPorParceiro(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT G.IDGRUPODECOMPRA
                                FROM GRUPODECOMPRA G
                                INNER JOIN GRUPODECOMPRAPARCEIRO P ON G.IDGRUPODECOMPRA = P.IDGRUPODECOMPRA
                                WHERE G.IDPARCEIRO = @IDPARCEIRO OR P.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<long>();
            }
        }

        /// <summary>
        /// Returns the links valid today in which the partner is a member or the group owner. The
        /// SQL comes from the shared prepare method and runs synchronously.
        /// </summary>
        public List<GrupoDeCompraParceiro> GetVigentesPorConfiguradorGrupoDeCompra(FormatoParceirosGrupoEnum formatoConfigurador, long IDParceiro, long? IDLocal = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetVigentesPorConfiguradorGrupoDeCompraAsync(oSQL, formatoConfigurador, IDParceiro, IDLocal);

                return oSQL.Open<GrupoDeCompraParceiro>();
            }
        }

        public async Task<List<GrupoDeCompraParceiro>> GetVigentesPorConfiguradorGrupoDeCompraAsync(FormatoParceirosGrupoEnum formatoConfigurador, long IDParceiro, long? IDLocal = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetVigentesPorConfiguradorGrupoDeCompraAsync(oSQL, formatoConfigurador, IDParceiro, IDLocal);

                return await oSQL.OpenAsync<GrupoDeCompraParceiro>();
            }
        }

        /// <summary>
        /// Both the link's own validity window and its parent group's window must contain today.
        /// That means a start on or before today's midnight, and an end that is null or on or after
        /// it. Today is written as yyyy-MM-dd, and DISTINCT drops rows the join repeats.
        /// </summary>
        private void PreparaSQLGetVigentesPorConfiguradorGrupoDeCompraAsync(ISQLQuery oSQL, FormatoParceirosGrupoEnum formatoConfigurador, long IDParceiro, long? IDLocal = null)
        {
            oSQL.SQL = string.Format(@"SELECT DISTINCT {0}
                                FROM GRUPODECOMPRAPARCEIRO GP
                                INNER JOIN GRUPODECOMPRA G ON G.IDGRUPODECOMPRA = GP.IDGRUPODECOMPRA
                                WHERE (GP.DATAINICIOVIGENCIA <= '{1} 00:00:00' AND (GP.DATAFIMVIGENCIA IS NULL OR GP.DATAFIMVIGENCIA >= '{2} 00:00:00') 
                                    AND G.DATAINICIOVIGENCIA <= '{3} 00:00:00' AND (G.DATAFIMVIGENCIA IS NULL OR G.DATAFIMVIGENCIA >= '{4} 00:00:00'))
                                    AND (GP.IDPARCEIRO = {5} OR G.IDPARCEIRO = {6})",
                GetStringPersistableAttributes("GP"), DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"),
                DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"), IDParceiro, IDParceiro);

            // Only the PORLOCALGRUPO format filters by location. A given IDLocal matches that
            // location, while a null IDLocal keeps only links with no location. Other formats
            // ignore IDLocal.
            if (formatoConfigurador == FormatoParceirosGrupoEnum.PORLOCALGRUPO)
            {
                if (IDLocal.HasValue)
                    oSQL.SQL += string.Format($" AND GP.IDLOCAL = {IDLocal}");
                else
                    oSQL.SQL += " AND GP.IDLOCAL IS NULL";
            }
            // Sorts by end of validity, latest first.
            oSQL.SQL += " ORDER BY GP.DATAFIMVIGENCIA DESC";
        }
    }
}
