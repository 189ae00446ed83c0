/*
 * Persists calculated nutrient rows. Get, save and Excluir hand their argument or entity straight
 * to the generic base, so whatever the parameter is named, it is used as this entity's own key. No
 * extra rules apply beyond the base's.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class Formulador_CalculoNutrienteDAO : AbstractDAO<Formulador_CalculoNutriente>
    {
        public Formulador_CalculoNutrienteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public Formulador_CalculoNutriente Get(long IDFormulador_Calculo) => GetGeneric(IDFormulador_Calculo);

        public void Salvar(Formulador_CalculoNutriente Formulador_CalculoNutriente) => base.SaveChanges(Formulador_CalculoNutriente);

        public new async Task SalvarAsync(Formulador_CalculoNutriente Formulador_CalculoNutriente) => await base.SaveChangesAsync(Formulador_CalculoNutriente);

        public void Excluir(long IDFormulador_Calculo) => base.Remove(IDFormulador_Calculo);
    }
}
