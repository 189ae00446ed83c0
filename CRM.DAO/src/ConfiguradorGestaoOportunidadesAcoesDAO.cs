/*
 * Saves, deletes and lists action rows of the CONFIGURADORGESTAOOPORTUNIDADESACOES table through
 * the AbstractDAO base, using the transaction given at construction. Salvar gives a new row an ID
 * and an audit stamp before it hands off to the base class. The list query filters by the
 * notification configuration that the actions belong to.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesAcoesDAO : AbstractDAO<ConfiguradorGestaoOportunidadesAcoes>
    {
        public ConfiguradorGestaoOportunidadesAcoesDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(ConfiguradorGestaoOportunidadesAcoes itemAcoes)
        {
            // An ID of -1 marks an unsaved row. Any other ID goes straight to SaveChanges, and
            // this method leaves its creator and creation time alone, so those are set only once.
            if (itemAcoes.IDConfiguradorGestaoOportunidadesAcoes == -1)
            {
                itemAcoes.IDConfiguradorGestaoOportunidadesAcoes = Controller.GetNextID("CONFIGURADORGESTAOOPORTUNIDADESACOES", TransactionDB:TransactionDB);
                itemAcoes.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                itemAcoes.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(itemAcoes);
        }

        public void Excluir(long IDConfiguradorGestaoOportunidadesAcoes)
        {
            Remove(IDConfiguradorGestaoOportunidadesAcoes);  
        }

        public List<ConfiguradorGestaoOportunidadesAcoes> GetConfiguradorGestaoOportunidadesAcoesByIDNotificar(long IDConfiguradorGestaoOportunidadesNotificar)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // GetStringPersistableAttributes builds the column list under the CGOA alias, so
                // the select follows the entity's mapped properties.
                oSQL.SQL += $@"SELECT
                                    {GetStringPersistableAttributes("CGOA")}
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESACOES CGOA
                                WHERE 
                                    CGOA.IDConfiguradorGestaoOportunidadesNotificar = @IDCONFIGURADORGESTAOOPORTUNIDADESNOTIFICAR";
                oSQL.ParamByName["IDCONFIGURADORGESTAOOPORTUNIDADESNOTIFICAR"] = IDConfiguradorGestaoOportunidadesNotificar;
                return oSQL.Open<ConfiguradorGestaoOportunidadesAcoes>();
            }
        }
    }
}
