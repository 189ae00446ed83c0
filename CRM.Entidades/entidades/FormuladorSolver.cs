namespace CRM.Entidades.entidades
{
    public class FormuladorSolver
    {
        public Filial Filial { get; set; }
        public System.Collections.Generic.List<Formulador_Formula> Formulas { get; set; }
        public int Index { get; set; }
    }
}
