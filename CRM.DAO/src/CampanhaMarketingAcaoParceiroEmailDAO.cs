using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de acesso ao banco de dados de CampanhaMarketingAcaoParceiroEmail
    /// </summary>
    public class CampanhaMarketingAcaoParceiroEmailDAO : AbstractDAO<CampanhaMarketingAcaoParceiroEmail>
    {
        /// <summary>
        /// Construtor da classe de acesso ao banco de dados de CampanhaMarketingAcaoParceiroEmail
        /// </summary>
        /// <param name="TransactionDB">Construtor da classe que conecta o banco de dado, preenchendo a propriedade this.TransactionDB</param>
        /// <param name="Controller">Controle de sequencial da tabela</param>
        public CampanhaMarketingAcaoParceiroEmailDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Salva o CampanhaMarketingAcaoParceiroEmail
        /// </summary>
        /// <param name="CampanhaMarketingAcaoParceiroEmail">CampanhaMarketingAcaoParceiroEmail a ser persistido</param>
        public void Salvar(CampanhaMarketingAcaoParceiroEmail CampanhaMarketingAcaoParceiroEmail)
        {
            // Caso o CampanhaMarketingAcaoParceiroEmail não for cadastrado
            if (!GetGenericExists(CampanhaMarketingAcaoParceiroEmail))
            {
                // Obtém a próxima IDCAMPANHAMARKETINGACAOPARCEIROEMAIL
                CampanhaMarketingAcaoParceiroEmail.IDCampanhaMarketingAcaoParceiroEmail = this.Controller.GetNextID("CAMPANHAMARKETINGACAOPARCEIROEMAIL", "IDCAMPANHAMARKETINGACAOPARCEIROEMAIL");
            }

            // Salva o CampanhaMarketingAcaoParceiroEmail
            base.SaveChanges(CampanhaMarketingAcaoParceiroEmail);
        }

        /// <summary>
        /// Salva o CampanhaMarketingAcaoParceiroEmail (Assíncrono)
        /// </summary>
        /// <param name="CampanhaMarketingAcaoParceiroEmail">CampanhaMarketingAcaoParceiroEmail a ser persistido</param>
        public async Task SalvarAsync(CampanhaMarketingAcaoParceiroEmail CampanhaMarketingAcaoParceiroEmail)
        {
            // Caso o CampanhaMarketingAcaoParceiroEmail não for cadastrado
            if (!await GetGenericExistsAsync(CampanhaMarketingAcaoParceiroEmail))
            {
                // Obtém a próxima IDCAMPANHAMARKETINGACAOPARCEIROEMAIL
                CampanhaMarketingAcaoParceiroEmail.IDCampanhaMarketingAcaoParceiroEmail = this.Controller.GetNextID("CAMPANHAMARKETINGACAOPARCEIROEMAIL", "IDCAMPANHAMARKETINGACAOPARCEIROEMAIL");
            }

            // Salva o CampanhaMarketingAcaoParceiroEmail
            await base.SaveChangesAsync(CampanhaMarketingAcaoParceiroEmail);
        }

        /// <summary>
        /// Obtém o objeto através da IDServiceEmail
        /// </summary>
        /// <param name="IDServiceEmail">ID do Serviço de Email</param>
        /// <returns>Objeto de retorno</returns>
        public CampanhaMarketingAcaoParceiroEmail GetByIDServiceEmail(long IDServiceEmail)
        {
            // Looks the row up by the send ID from the e-mail service, not by its own key. If
            // several rows share that send ID, only the first one read is returned. If none does,
            // the result is null.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @" 
                                FROM CAMPANHAMARKETINGACAOPARCEIROEMAIL
                               WHERE IDSERVICEEMAIL = @IDSERVICEEMAIL";
                oSQL.ParamByName["IDSERVICEEMAIL"] = IDServiceEmail;

                return oSQL.OpenFirstOrDefault<CampanhaMarketingAcaoParceiroEmail>();
            }
        }

        /// <summary>
        /// Obtém a listagem de CampanhaMarketingAcaoParceiroEmail pelo CampanhaMarketingParceiros
        /// </summary>
        /// <param name="IDCampanhaMarketingParceiro">ID do CampanhaMarketingParceiro</param>
        /// <returns>Listagem de CampanhaMarketingAcaoParceiroEmail</returns>
        public List<CampanhaMarketingAcaoParceiroEmail> GetListByCampanhaMarketingParceiros(long IDCampanhaMarketingParceiro)
        {
            // Returns every e-mail action recorded for one campaign partner. There is no ORDER BY,
            // so rows come back in whatever order the database gives.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The column here is IDCAMPANHAMARKETINGPARCEIRO, in the singular, while the
                // partners table key is IDCAMPANHAMARKETINGPARCEIROS.
                // CampanhaMarketingDAO.GetContainerEmail joins on exactly these two columns.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @" 
                                FROM CAMPANHAMARKETINGACAOPARCEIROEMAIL
                               WHERE IDCAMPANHAMARKETINGPARCEIRO = @IDCAMPANHAMARKETINGPARCEIRO";
                oSQL.ParamByName["IDCAMPANHAMARKETINGPARCEIRO"] = IDCampanhaMarketingParceiro;

                return oSQL.Open<CampanhaMarketingAcaoParceiroEmail>();
            }
        }

        /// <summary>
        /// Obtém a listagem de CampanhaMarketingAcaoParceiroEmail pelo CampanhaMarketingParceiros
        /// </summary>
        /// <param name="IDCampanhaMarketingParceiro">ID do CampanhaMarketingParceiro</param>
        /// <returns>Listagem de CampanhaMarketingAcaoParceiroEmail</returns>
        public async Task<List<CampanhaMarketingAcaoParceiroEmail>> GetListByCampanhaMarketingParceirosAsync(long IDCampanhaMarketingParceiro)
        {
            // Same query as GetListByCampanhaMarketingParceiros. Keep both in step when the filter
            // or columns change.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @" 
                                FROM CAMPANHAMARKETINGACAOPARCEIROEMAIL
                               WHERE IDCAMPANHAMARKETINGPARCEIRO = @IDCAMPANHAMARKETINGPARCEIRO";
                oSQL.ParamByName["IDCAMPANHAMARKETINGPARCEIRO"] = IDCampanhaMarketingParceiro;

                return await oSQL.OpenAsync<CampanhaMarketingAcaoParceiroEmail>();
            }
        }
    }
}
