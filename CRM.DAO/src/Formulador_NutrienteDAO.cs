/*
 * Persists formulation nutrient rows, passing lookup by key, save, async save and delete straight
 * to the generic base with no validation, stamping or ID assignment of their own.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class Formulador_NutrienteDAO : AbstractDAO<Formulador_Nutriente>
    {
        public Formulador_NutrienteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public Formulador_Nutriente Get(long IDFormulador_Nutriente) => GetGeneric(IDFormulador_Nutriente);

        public void Salvar(Formulador_Nutriente Formulador_Nutriente) => base.SaveChanges(Formulador_Nutriente);

        public new async Task SalvarAsync(Formulador_Nutriente Formulador_Nutriente) => await base.SaveChangesAsync(Formulador_Nutriente);

        public void Excluir(long IDFormulador_Nutriente) => base.Remove(IDFormulador_Nutriente);
    }
}
