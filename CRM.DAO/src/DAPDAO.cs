/*
 * Reads DAP rows, either all of them or filtered by id, partner or days to expiry, and saves or
 * deletes them through the base DAO. Every read opens a query object in a using block and lets
 * PreparaSQLGet build the SQL and its parameters. It then maps the rows to DAP. The sync and async
 * versions differ only in calling Open or OpenAsync. Writes go straight to the inherited
 * SaveChanges, SaveChangesAsync and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Linq;

namespace CRM.DAO.dao {
    public class DAPDAO : AbstractDAO<DAP> {

        public DAPDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) {

        }

        public System.Collections.Generic.List<DAP> GetListDAP() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                this.PreparaSQLGet(oSQL);
                return oSQL.Open<DAP>();
            }
        }

        public async System.Threading.Tasks.Task<System.Collections.Generic.List<DAP>> GetListDAPAsync() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                this.PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<DAP>();
            }
        }
        
        /// <summary>
        /// Dia is counted in whole days from today to DATADEVALIDADE, so 0 selects rows expiring
        /// today.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<DAP>> GetListDAPAVencerPorDiaAsync(Int32 Dia) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                this.PreparaSQLGet(oSQL, null, null, Dia);
                return await oSQL.OpenAsync<DAP>();
            }
        }

        public System.Collections.Generic.List<DAP> GetListDAPPorParceiro(Int64 IdParceiro) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                this.PreparaSQLGet(oSQL, null, IdParceiro);
                return oSQL.Open<DAP>();
            }
        }

        public async System.Threading.Tasks.Task<System.Collections.Generic.List<DAP>> GetListDAPPorParceiroAsync(Int64 IdParceiro) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                this.PreparaSQLGet(oSQL, null, IdParceiro);
                return await oSQL.OpenAsync<DAP>();
            }
        }

        /// <summary>
        /// FirstOrDefault yields null when no row has this id, so callers must check for null.
        /// </summary>
        public DAP GetDAPPorId(Int64 IdDAP) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                this.PreparaSQLGet(oSQL, IdDAP);
                return oSQL.Open<DAP>().FirstOrDefault();
            }
        }

        public async System.Threading.Tasks.Task<DAP> GetDAPPorIdAsync(Int64 IdDAP) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                this.PreparaSQLGet(oSQL, IdDAP);
                return (await oSQL.OpenAsync<DAP>()).FirstOrDefault();
            }
        }

        public void Salvar(DAP DAP) {
            SaveChanges(DAP);
        }
        public async System.Threading.Tasks.Task SalvarAsync(DAP DAP) {
            await SaveChangesAsync(DAP);
        }

        public void Excluir(Int64 IdDAP) {
            Remove(IdDAP);
        }

        /// <summary>
        /// Each non-null argument appends one AND condition and its parameter, so the filters
        /// combine: passing both id and partner returns the row only if it belongs to that partner.
        /// With every argument null the query returns the whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL,
                                  Int64? IdDAP = null,
                                  Int64? IdParceiro = null,
                                  Int32? Dia = null) {

            // WHERE 1 = 1 lets every optional filter below start with AND, whichever ones are
            // present.
            oSQL.SQL = @"SELECT D.*
                            FROM DAP D
                           WHERE 1 = 1 ";

            if (IdDAP != null) {
                oSQL.SQL += " AND IDDAP = @IDDAP ";

                oSQL.ParamByName["IDDAP"] = IdDAP;
            }

            if (IdParceiro != null) {
                oSQL.SQL += " AND IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IdParceiro;
            }

            if (Dia != null) {
                // Subtracting the timestamps gives an interval whose day part is compared with
                // Dia. For example, a validity date of the 20th read on the 15th gives 5 and
                // matches Dia = 5, while past dates give negative values.
                oSQL.SQL += " AND CEIL(DATE_PART('DAY', CAST(DATADEVALIDADE AS DATE)::TIMESTAMP - CURRENT_DATE::TIMESTAMP))= @DIA";

                oSQL.ParamByName["DIA"] = Dia;
            }
        }
    }
}
