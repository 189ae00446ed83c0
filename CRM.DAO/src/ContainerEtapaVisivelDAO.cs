/*
 * Loads and stores which steps are visible on each page, per user. Reads are filtered by the user
 * held in Contexto.Instance. Saves assign a new ID before persisting a record that does not exist
 * yet.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerEtapaVisivelDAO : AbstractDAO<ContainerEtapaVisivel>
    {
        public ContainerEtapaVisivelDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns the rows for the current user and the given page; the enum is compared as its
        /// int value.
        /// </summary>
        public async Task<List<ContainerEtapaVisivel>> GetEtapasVisiveis(EnumPagesEtapaVisivel Page)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CEV")}
                              FROM CONTAINERETAPAVISIVEL CEV
                              WHERE CEV.IDUSUARIO = @IDUSUARIO
                              AND CEV.PAGE = @PAGE";

                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["PAGE"] = (int)Page;

                return await oSQL.OpenAsync<ContainerEtapaVisivel>();
            }
        }

        /// <summary>
        /// A new record gets its ID from the CONTAINERETAPAVISIVEL sequence through
        /// Controller.GetNextID. An existing record keeps its ID. Both are then handed to
        /// SaveChanges.
        /// </summary>
        public void SalvarEtapasVisiveis(ContainerEtapaVisivel ContainerEtapaVisivel )
        {
            if (!GetGenericExists(ContainerEtapaVisivel))
            {
                ContainerEtapaVisivel.IDContainerEtapaVisivel = this.Controller.GetNextID("CONTAINERETAPAVISIVEL", "", null, TransactionDB);
            }
            
            SaveChanges(ContainerEtapaVisivel);
        }
    }
}
