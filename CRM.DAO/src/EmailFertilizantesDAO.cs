/*
 * Manages EmailFertilizantes configurations and works out who should receive them for a branch.
 * Plain CRUD goes through the generic AbstractDAO members. The recipient lookup builds one shared
 * query, used by a sync method and an async method that map the rows to different types.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class EmailFertilizantesDAO : AbstractDAO<EmailFertilizantes>
    {
        public EmailFertilizantesDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task<EmailFertilizantes> GetAsync(long IDEmailFertilizantes)
        {
            return await this.GetGenericAsync(IDEmailFertilizantes);
        }
        public EmailFertilizantes Get(long IDEmailFertilizantes)
        {
            return GetGeneric(IDEmailFertilizantes);
        }
        /// <summary>
        /// Returns every EMAILFERTILIZANTES row, active or not, with the columns named by
        /// GetStringPersistableAttributes.
        /// </summary>
        public List<EmailFertilizantes> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT { GetStringPersistableAttributes() }
                                FROM EMAILFERTILIZANTES";
                return oSQL.Open<EmailFertilizantes>();
            }
        }
        public async Task SalvarAsync(EmailFertilizantes EmailFertilizantes)
        {
            await SaveChangesAsync(EmailFertilizantes);
        }
        public void Excluir(long IDEmailFertilizantes)
        {
            Remove(IDEmailFertilizantes);
        }

        /// <summary>
        /// Static because it only uses its arguments. Both recipient methods call it, so they
        /// always run the same SQL.
        /// </summary>
        static void PrepareSQLGetListUsuariosQueDevemReceberEmailDeFertilizantesPorFilial(long IDFilial, ISQLQuery oSQL)
        {
            // The path runs from an active configuration to its regions linked today, to the
            // regions that contain this branch. For REGIAOFILIAL only the end date is checked.
            // Users and extra addresses are LEFT JOINed with their own validity windows, so either
            // column may be null. Since both joins fan out from the same configuration, each user
            // pairs with each extra address, and DISTINCT folds repeated pairs.
            oSQL.SQL = $@"SELECT DISTINCT EFE.IDEMAILFERTILIZANTESEMAIL AS IDEMAILFERTILIZANTESEMAIL, 
                                          U.EMAIL AS EMAILUSUARIOS,
                                          EFE.EMAIL AS EMAIL
                            FROM EMAILFERTILIZANTES EF
                           INNER JOIN EMAILFERTILIZANTESREGIONAL EFR ON EFR.IDEMAILFERTILIZANTES = EF.IDEMAILFERTILIZANTES
                                                                    AND CURRENT_DATE BETWEEN CAST(EFR.DATAINICIOVIGENCIA AS DATE) AND COALESCE(CAST(EFR.DATAFIMVIGENCIA AS DATE), CURRENT_DATE)
                           INNER JOIN REGIAO R ON R.IDREGIAO = EFR.IDREGIAO
                           INNER JOIN REGIAOFILIAL FR ON R.IDREGIAO = FR.IDREGIAO
                                                     AND CURRENT_DATE <= COALESCE(CAST(FR.DATATERMINO AS DATE), CURRENT_DATE)
                           INNER JOIN FILIAL F ON F.IDFILIAL = FR.IDFILIAL
                                              AND F.IDFILIAL = @IDFILIAL
                           LEFT JOIN EMAILFERTILIZANTESUSUARIO EFU ON EFU.IDEMAILFERTILIZANTES = EF.IDEMAILFERTILIZANTES
                                                                   AND CURRENT_DATE BETWEEN CAST(EFU.DATAINICIOVIGENCIA AS DATE) AND COALESCE(CAST(EFU.DATAFIMVIGENCIA AS DATE), CURRENT_DATE)
                           LEFT JOIN USUARIO U ON U.IDUSUARIO = EFU.IDUSUARIO
                           LEFT JOIN EMAILFERTILIZANTESEMAIL EFE ON EFE.IDEMAILFERTILIZANTES = EF.IDEMAILFERTILIZANTES
                                                                   AND CURRENT_DATE BETWEEN CAST(EFE.DATAINICIOVIGENCIA AS DATE) AND COALESCE(CAST(EFE.DATAFIMVIGENCIA AS DATE), CURRENT_DATE)
                           WHERE EF.ATIVO = 1";

            // The branch is the only parameter; every date check uses CURRENT_DATE from the
            // database.
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
        }

        /// <summary>
        /// The rows are mapped to EntidadeGenerica, while the async variant maps the same three
        /// columns to EmailFertilizantesEmail.
        /// </summary>
        public List<EntidadeGenerica> GetListUsuariosQueDevemReceberEmailDeFertilizantesPorFilial(long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PrepareSQLGetListUsuariosQueDevemReceberEmailDeFertilizantesPorFilial(IDFilial, oSQL);
                return oSQL.Open<EntidadeGenerica>();
            }
        }

        /// <summary>
        /// Same query as the synchronous version, but the rows are typed as
        /// EmailFertilizantesEmail.
        /// </summary>
        public async Task<List<EmailFertilizantesEmail>> GetListUsuariosQueDevemReceberEmailDeFertilizantesPorFilialAsync(long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PrepareSQLGetListUsuariosQueDevemReceberEmailDeFertilizantesPorFilial(IDFilial, oSQL);
                return await oSQL.OpenAsync<EmailFertilizantesEmail>();
            }
        }
    }
}
