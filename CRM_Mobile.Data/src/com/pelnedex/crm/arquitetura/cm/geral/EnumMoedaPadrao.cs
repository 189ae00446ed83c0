/*
 * Currency choices valued 0 to 4, plus many alias names that map onto those five values. Because
 * aliases share values, ToString or Enum.GetName on a value may return any one of its names. A
 * switch can list each value only once, because two aliases with the same value are duplicate case
 * labels.
 */
namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public enum EnumMoedaPadrao
    {
        PADRAO = 0,
        REAL = 1,
        GUARANI = 2,
        DOLAR = 3,
        PESO_ARGENTINO = 4,

        // Names the app's screens give to the same choices: the system's (or user's) currency,
        // Real, Dollar, Guarani and Argentine Peso.
        Padrao = PADRAO, MOEDAPADRAO = PADRAO, MoedaUsuarioLogado = PADRAO, Monetaria = PADRAO, Pedido = PADRAO,
        Nacional = PADRAO, MoedaEmUso = PADRAO, PREFERENCIA = PADRAO, NENHUMA = PADRAO, NENHUM = PADRAO,
        MoedaTransacao = PADRAO, MOEDA_CORRENTE_SISTEMA_ATIVO = PADRAO, LocalCulture = PADRAO, Empresa = PADRAO,
        Comercializacao = PADRAO, SimboloAbreviado = PADRAO, PrioridadeUsuario = PADRAO, Principal = PADRAO,
        KM = PADRAO, ISO_Simbolo = PADRAO, IDENTIFICACAO_MOEDA = PADRAO, EUROPEIA = PADRAO,
        /// <summary>
        /// Enum.Parse on any alias yields the base value that the alias stands for.
        /// </summary>
        Real = REAL, REAL_BRASIL = REAL, moedaPadraoBrasil = REAL,
        Dolar = DOLAR, DOLLAR = DOLAR, DOLAR_AMERICANO = DOLAR, moedaPadraoAmericano = DOLAR, International = DOLAR,
        Guarani = GUARANI,
        PesoArgentino = PESO_ARGENTINO
    }
}
