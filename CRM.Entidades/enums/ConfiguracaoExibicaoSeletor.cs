namespace CRM.Entidades.enums
{
    public enum ConfiguracaoExibicaoSeletor
    {
        INVISIVEL,
        VAZIO,
        OBRIGATORIO,
        Ocultar,
        Obrigatorio,
        Esconder,
        Desabilitado,
        ObrigatorioParaSalvar,
        Ambos
    }
}
