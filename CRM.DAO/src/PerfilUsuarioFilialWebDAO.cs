/*
 * Manages PERFILUSUARIOFILIALWEB rows, which tie a user to an access profile on a branch for a
 * validity period. Reads go through private helpers that write the SQL into a query bound to the
 * DAO's transaction, and sync and async pairs share the same helper. Saving requests a new key
 * from the controller when the row does not exist yet. The lookups by branch and user keep only
 * assignments valid today, and they filter on the joined profile's AMBIENTE, 'W' or 'M', according
 * to the web flag.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PerfilUsuarioFilialWebDAO : AbstractDAO<PerfilUsuarioFilialWeb>
    {
        public PerfilUsuarioFilialWebDAO(ITransactionDB TransactionDB = null,
                                DralaTraController Controller = null) : 
            base(TransactionDB, Controller)
        {

        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDUsuarioEmpresa = null)
        {
            // WHERE 1 = 1 lets the optional key filter be appended with AND. IDUsuarioEmpresa is
            // matched against IDPERFILUSUARIOFILIALWEB, which is the row's own key.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PERFILUSUARIOFILIALWEB
                           WHERE 1 = 1 ";

            if (IDUsuarioEmpresa.HasValue)
            {
                oSQL.SQL += " AND IDPERFILUSUARIOFILIALWEB = @IDPERFILUSUARIOFILIALWEB ";
                oSQL.ParamByName["IDPERFILUSUARIOFILIALWEB"] = IDUsuarioEmpresa;
            }

        }

        /// <summary>
        /// With no key, the first row of the whole table is returned, in whatever order the
        /// database yields it.
        /// </summary>
        public PerfilUsuarioFilialWeb Get(long? IDUsuarioEmpresa = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDUsuarioEmpresa);

                return oSQL.OpenFirstOrDefault<PerfilUsuarioFilialWeb>();
            }
        }

        public List<PerfilUsuarioFilialWeb> GetListByListIDUsuario(List<long> ListIDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDs are joined into the text, so [4, 7] gives IN(4,7). Callers must pass at
                // least one ID, because an empty list leaves IN() with nothing inside.
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                                FROM PERFILUSUARIOFILIALWEB 
                                WHERE IDUSUARIO IN({string.Join(",", ListIDUsuario)})";
                return oSQL.Open<PerfilUsuarioFilialWeb>();
            }
        }

        public List<PerfilUsuarioFilialWeb> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL);

                return oSQL.Open<PerfilUsuarioFilialWeb>();
            }
        }

        public void Salvar(PerfilUsuarioFilialWeb PerfilUsuarioFilialWeb)
        {
            // GetGenericExists decides whether this is an insert. A new row gets its key from
            // Controller.GetNextID for PERFILUSUARIOFILIALWEB, called with the DAO's transaction,
            // before SaveChanges runs; an existing row keeps its key.
            if(!this.GetGenericExists(PerfilUsuarioFilialWeb))
                PerfilUsuarioFilialWeb.IDPerfilUsuarioFilialWeb = this.Controller.GetNextID("PERFILUSUARIOFILIALWEB", "", null, this.TransactionDB);

            this.SaveChanges(PerfilUsuarioFilialWeb);
        }

        public void Remover(long IDUsuarioEmpresa)
        {
            this.Remove(IDUsuarioEmpresa);
        }

        public List<PerfilUsuarioFilialWeb> GetPorIdUsuarioParaCopia(long IDUsuario, bool web = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Returns only the profile, branch and validity columns, without the row key or
                // the user, for current and expired assignments alike. web = true selects AMBIENTE
                // 'W'; any other value selects 'M'.
                var AmbienteWebSmart = web ? " AND AMBIENTE = 'W'" : " AND AMBIENTE = 'M'";

                oSQL.SQL = $@"SELECT PU.IDPERFILACESSOWEB, PU.IDFILIAL, PU.DATAINICIOVIGENCIA, PU.DATAFIMVIGENCIA
                            FROM PERFILUSUARIOFILIALWEB PU
                            INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = PU.IDPERFILACESSOWEB
                           WHERE IDUSUARIO = @IDUSUARIO";

                oSQL.SQL += AmbienteWebSmart;

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<PerfilUsuarioFilialWeb>();
            }
        }

        public async Task<PerfilUsuarioFilialWeb> GetPorFilialEUsuarioAsync(long IDFilial, long IDUsuario, bool web = true) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                this.PreparaSQLGetPorFilialEUsuario(IDFilial, IDUsuario, web, oSQL);

                List<PerfilUsuarioFilialWeb> listaPerfilFilialUsuario = await oSQL.OpenAsync<PerfilUsuarioFilialWeb>();

                // If more than one valid row comes back, only a console warning is written and the
                // extra rows are ignored. With no rows, FirstOrDefault returns null.
                if (listaPerfilFilialUsuario.Count > 1) {
                    Console.WriteLine($"O Usuário {IDUsuario} possui mais de um perfil de acesso vigente para a mesma Filial {IDFilial}!");
                }

                return listaPerfilFilialUsuario.FirstOrDefault();
            }
        }


        public PerfilUsuarioFilialWeb GetPorFilialEUsuario(long IDFilial, long IDUsuario, bool web = true) {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                this.PreparaSQLGetPorFilialEUsuario(IDFilial, IDUsuario, web, oSQL);

                List<PerfilUsuarioFilialWeb> listaPerfilFilialUsuario = oSQL.Open<PerfilUsuarioFilialWeb>();

                if (listaPerfilFilialUsuario.Count > 1)
                {
                    Console.WriteLine($"O Usuário {IDUsuario} possui mais de um perfil de acesso vigente para a mesma Filial {IDFilial}!");
                }

                return listaPerfilFilialUsuario.FirstOrDefault();
            }
        }

        private void PreparaSQLGetPorFilialEUsuario(long IDFilial, long IDUsuario, bool web, ISQLQuery oSQL)
        {
            var AmbienteWebSmart = web ? " AND AMBIENTE = 'W'" : " AND AMBIENTE = 'M'";

            // Validity is inclusive at both ends. A null end date becomes CURRENT_DATE, so an
            // open-ended assignment counts from its start date on. For example, an assignment that
            // starts tomorrow is excluded, while one that ends today is kept. USING joins on the
            // column name the two tables share.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PUFW")}
                            FROM PERFILUSUARIOFILIALWEB PUFW
                           INNER JOIN PERFILACESSOWEB PAW USING (IDPERFILACESSOWEB)
                           WHERE CURRENT_DATE BETWEEN PUFW.DATAINICIOVIGENCIA AND COALESCE(PUFW.DATAFIMVIGENCIA, CURRENT_DATE)
                             AND PUFW.IDFILIAL = @IDFILIAL
                             AND PUFW.IDUSUARIO = @IDUSUARIO
                             {AmbienteWebSmart}";

            oSQL.ParamByName["IDFILIAL"] = IDFilial;
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        /// <summary>
        /// True when the user has any mobile profile linked to the activity flow through
        /// FLUXODEATIVIDADEPERFILACESSOMOVEL. The assignment's branch must also appear in
        /// FLUXODEATIVIDADEFILIAL for that flow. Validity dates are not checked. Only the row
        /// count is used, not the selected columns.
        /// </summary>
        public bool VerificaSePerfilMovelDoUsuarioEstaAtreladoAoFluxoDeAtividade(long IDUsuario, long IDFluxoDeAtividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The user and flow IDs are written into the SQL text. The joins to FILIAL, LOCAL
                // and USUARIO also drop any assignment whose branch, local or user row is missing.
                oSQL.SQL += $@"
                    SELECT PUFW.IDPERFILUSUARIOFILIALWEB, PAW.IDPERFILACESSOWEB, PAW.DESCRICAO, PAW.AMBIENTE, U.IDUSUARIO, U.LOGIN, F.IDFILIAL, L.DESCRICAO, FA.IDFLUXODEATIVIDADE, FA.DESCRICAO FROM PERFILUSUARIOFILIALWEB PUFW
                        INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = PUFW.IDPERFILACESSOWEB
                        INNER JOIN FLUXODEATIVIDADEPERFILACESSOMOVEL FAPAM ON FAPAM.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB
                        INNER JOIN FLUXODEATIVIDADE FA ON FA.IDFLUXODEATIVIDADE = FAPAM.IDFLUXODEATIVIDADE
                        INNER JOIN FILIAL F ON F.IDFILIAL = PUFW.IDFILIAL
                        INNER JOIN FLUXODEATIVIDADEFILIAL FAF ON FAF.IDFILIAL = PUFW.IDFILIAL AND FAF.IDFLUXODEATIVIDADE = FA.IDFLUXODEATIVIDADE
                        INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                        INNER JOIN USUARIO U ON U.IDUSUARIO = PUFW.IDUSUARIO
                    WHERE PAW.AMBIENTE = 'M' AND U.IDUSUARIO = {IDUsuario} AND FA.IDFLUXODEATIVIDADE = {IDFluxoDeAtividade}";
                
                var retorno = oSQL.Open<PerfilUsuarioFilialWeb>();
                // A null list and an empty list both give false.
                return retorno != null && retorno.Count > 0;
            };
        }
    }
}
