/*
 * Persists formula calculation rows. Lookup by key, save and delete all pass straight to the
 * generic base, with no stamping or ID generation of their own; the async save awaits the base's
 * async write.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class Formulador_CalculoDAO : AbstractDAO<Formulador_Calculo>
    {
        public Formulador_CalculoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public Formulador_Calculo Get(long IDFormulador_Calculo) => GetGeneric(IDFormulador_Calculo);

        public void Salvar(Formulador_Calculo Formulador_Calculo) => base.SaveChanges(Formulador_Calculo);

        public new async Task SalvarAsync(Formulador_Calculo Formulador_Calculo) => await base.SaveChangesAsync(Formulador_Calculo);

        public void Excluir(long IDFormulador_Calculo) => base.Remove(IDFormulador_Calculo);
    }
}
