/*
 * Stores and reads Integracaoservicos rows. It passes single-row get, save and delete to
 * AbstractDAO and adds a listing by IDINTEGRACAOFONTEDEDADOS.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class IntegracaoServicosDAO : AbstractDAO<Integracaoservicos>
    {
        public IntegracaoServicosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Thin wrappers over GetGeneric, SaveChanges and Remove.
        /// </summary>
        public Integracaoservicos Get(long IDIntegracaoservicos)
        {
            return GetGeneric(IDIntegracaoservicos);
        }

        public void Salvar(Integracaoservicos Integracaoservicos)
        {
            this.SaveChanges(Integracaoservicos);
        }

        public void Remover(long IDIntegracaoservicos)
        {
            this.Remove(IDIntegracaoservicos);
        }

        public List<Integracaoservicos> GetListServicosByIdFontedeDados(long IDIntegracaoFonteDeDados)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // COALESCE turns a null XML into '', so one comparison drops both null and empty
                // XML. A row without XML is never returned, even when its IDINTEGRACAOFONTEDEDADOS
                // matches.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                              FROM INTEGRACAOSERVICOS
                              WHERE COALESCE(XML, '') <> '' 
                                    AND IDINTEGRACAOFONTEDEDADOS = @IDINTEGRACAOFONTEDEDADOS";

                oSQL.ParamByName["IDINTEGRACAOFONTEDEDADOS"] = IDIntegracaoFonteDeDados;

                return oSQL.Open<Integracaoservicos>();
            }
        }
    }
}
