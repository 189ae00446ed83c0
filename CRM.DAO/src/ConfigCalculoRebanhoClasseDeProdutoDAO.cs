namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the product classes linked to a herd calculation setting; reads and writes
    /// go through the transaction given to the constructor.
    /// </summary>
    public class ConfigCalculoRebanhoClasseDeProdutoDAO : AbstractDAO<Entidades.entidades.ConfigCalculoRebanhoClasseDeProduto>
    {
        /// <summary>
        /// LimitResultados is accepted but never used here; only the transaction and sequence
        /// controller reach the base class.
        /// </summary>
        public ConfigCalculoRebanhoClasseDeProdutoDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns every product class row whose IDCONFIGCALCULOREBANHO matches, in no set order;
        /// an unknown id yields whatever Open returns for zero rows.
        /// </summary>
        public System.Collections.Generic.List<Entidades.entidades.ConfigCalculoRebanhoClasseDeProduto> GetListByIDConfigCalculoRebanho(long IDConfigCalculoRebanho)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list is built with the alias "C" so it matches the FROM alias below.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                               FROM CONFIGCALCULOREBANHOCLASSEDEPRODUTO C
                              WHERE IDCONFIGCALCULOREBANHO = @ID";

                // The id is passed as a parameter rather than placed in the SQL text.
                oSQL.ParamByName["ID"] = IDConfigCalculoRebanho;

                return oSQL.Open<Entidades.entidades.ConfigCalculoRebanhoClasseDeProduto>();
            }
        }

        /// <summary>
        /// Retorna uma entidade do tipo ConfigCalculoRebanhoClasseDeProduto, considerando o ID de configuração informado no parâmetro.
        /// </summary>
        public Entidades.entidades.ConfigCalculoRebanhoClasseDeProduto GetConfigCalculoRebanhoClasseDeProduto(long IDConfigCalculoRebanhoClasseDeProduto)
        {
            return GetGeneric(IDConfigCalculoRebanhoClasseDeProduto);
        }

        /// <summary>
        /// Retorna de forma assíncrona uma entidade do tipo ConfigCalculoRebanhoClasseDeProduto, considerando o ID de configuração informado no parâmetro.
        /// </summary>
        public async System.Threading.Tasks.Task<Entidades.entidades.ConfigCalculoRebanhoClasseDeProduto> GetConfigCalculoRebanhoClasseDeProdutoAsync(long IDConfigCalculoRebanhoClasseDeProduto)
        {
            return await GetGenericAsync(IDConfigCalculoRebanhoClasseDeProduto, null, null);
        }

        /// <summary>
        /// Salva uma Entidade do tipo ConfigCalculoRebanhoClasseDeProduto
        /// </summary>
        public void Salvar(Entidades.entidades.ConfigCalculoRebanhoClasseDeProduto _ConfigCalculoRebanhoClasseDeProduto)
        {
            // Persistence is handled by the base class SaveChanges.
            SaveChanges(_ConfigCalculoRebanhoClasseDeProduto);
        }

        /// <summary>
        /// Salva de forma assíncrona uma Entidade do tipo ConfigCalculoRebanhoClasseDeProduto
        /// </summary>
        public async System.Threading.Tasks.Task SalvarAsync(Entidades.entidades.ConfigCalculoRebanhoClasseDeProduto _ConfigCalculoRebanhoClasseDeProduto)
        {
            await SaveChangesAsync(_ConfigCalculoRebanhoClasseDeProduto);
        }

        /// <summary>
        /// Exclui uma Entidade do tipo ConfigCalculoRebanhoClasseDeProduto, considerando o ID informado no parâmetro.
        /// </summary>
        public void Excluir(long _IdConfigCalculoRebanhoClasseDeProduto)
        {
            // Deletion goes through the base class Remove by id.
            Remove(_IdConfigCalculoRebanhoClasseDeProduto);
        }
    }
}
