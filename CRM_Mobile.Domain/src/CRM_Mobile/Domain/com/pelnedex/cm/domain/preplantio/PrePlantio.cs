/*
 * PrePlantio holds one record with its image list, and PrePlantioImagem holds one image that
 * refers to a PrePlantio both by IDPrePlantio and by object. Equality on PrePlantio compares
 * content fields only, so two instances with different keys can still be equal. Neither class
 * carries sqlite-net attributes.
 */
using System;
using System.Collections.Generic;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.preplantio
{
    public class PrePlantio
    {
        public long IDPrePlantio { get; set; } = -1;
        public long IDAtendimento { get; set; }
        public long IDVinculoImobiliario { get; set; }
        public long IDSafra { get; set; }
        public long IDCulturaAnterior { get; set; }
        public DateTime? DataAplicacao { get; set; }
        public string Observacao { get; set; }
        public DateTime DataHoraCadastro { get; set; }
        public long? IDUsuario { get; set; }
        public long? IDTalhaoFisico { get; set; }
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is never null on a new instance; Equals does not look at
        /// it.
        /// </summary>
        public List<PrePlantioImagem> ListaPrePlantioImagem { get; set; } = new List<PrePlantioImagem>();

        public override bool Equals(object obj)
        {
            // as yields null both for a null argument and for an object of another type, so both
            // cases return false.
            PrePlantio compare = obj as PrePlantio;

            if (compare == null)
            {
                return false;
            }

            // Compares seven fields and skips IDPrePlantio, DataHoraCadastro, IDUsuario, the flags
            // and the images. Two records with IDSafra 5 and every other compared field equal are
            // therefore equal even with keys 1 and 2. Observacao uses string value equality, and
            // the nullable DataAplicacao and IDTalhaoFisico treat null against null as equal.
            if (this.IDSafra         == compare.IDSafra           &&
                this.IDAtendimento   == compare.IDAtendimento     &&
                this.IDCulturaAnterior == compare.IDCulturaAnterior &&
                this.IDVinculoImobiliario == compare.IDVinculoImobiliario &&
                this.Observacao == compare.Observacao &&
                this.DataAplicacao == compare.DataAplicacao &&
                this.IDTalhaoFisico == compare.IDTalhaoFisico)
            {
                return true;
            }
            return false;
        }
    }

    public class PrePlantioImagem
    {
        public long IDPrePlantioImagem { get; set; }
        public long IDPrePlantio { get; set; }
        public byte[] Imagem { get; set; }
        public string ImagemNome { get; set; }
        public string Observacao { get; set; }
        public string ImagemReferencia { get; set; }
        public bool excluido { get; set; }
        /// <summary>
        /// Each new image builds its own empty PrePlantio, whose IDPrePlantio is -1 and not this
        /// image's IDPrePlantio; this class does not link the two.
        /// </summary>
        public virtual PrePlantio PrePlantioEntidade { get; set; } = new PrePlantio();
    }
}
