/*
 * Plain in-memory summary line with a description and three quantities; Quantidade_Diferenca is
 * stored, not computed from the other two.
 */
namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class ResumoDietaRebanhoLeiteiro
    {
        public string Descricao { get; set; }

        public decimal Quantidade_Dieta { get; set; }

        public decimal Quantidade_Necessaria { get; set; }

        public decimal Quantidade_Diferenca { get; set; }
    }
}
