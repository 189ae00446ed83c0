/*
 * MODOEXIBICAO lists five display modes numbered 1 to 5. Activities gives four names fixed numeric
 * codes.
 */
namespace com.pelnedex.crm.activities.oportunidade
{
    public enum MODOEXIBICAO
    {
        ETAPAS = 1,
        QUADRIMESTRE = 2,
        ANUAL = 3,
        PROBABILIDADEFECHAMENTO = 4,
        TRIMESTRE = 5
    }

    public enum Activities
    {
        GRUPOSDEPRODUTO = 17,
        PRODUTOS = 51,
        DATAABERTURA = 52,
        DATAULTIMAALTERACAO = 53,
    }

}
