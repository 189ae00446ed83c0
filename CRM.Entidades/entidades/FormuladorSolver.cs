namespace CRM.Entidades.entidades
{
    public class FormuladorSolver
    {
        public Filial Filial { get; set; }
        public string Formulas { get; set; }
        public string Index { get; set; }
    }
}
