namespace CRM.Entidades.enums
{
    public enum QuestionarioGeralQuestaoTipoOpcao
    {
        MatrizNumeral,
        MatrizTexto,
        Data,
        Multiplo,
        UnicaLista,
        Booleano,
        Texto,
        Decimal,
        Matriz,
        BooleanoSimNao,
        Seletor,
        Lookup,
        Numerico,
        LookupMultiplo,
        Anexo
    }
}
