/*
 * Maps one birth record of a dairy-herd animal to a sqlite-net row, linked by
 * IDAnimalRebanhoLeiteiro, with an optional date, a female flag and daily litres of milk.
 */
using System;

namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class PartoAnimalRebanhoLeiteiro
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDPARTOANIMALREBANHOLEITEIRO")]
        public long IDPartoAnimalRebanhoLeiteiro { get; set; } = -1L;
        [SQLite.Column("IDANIMALREBANHOLEITEIRO")]
        public long IDAnimalRebanhoLeiteiro { get; set; }
        [SQLite.Column("DATA")]
        public DateTime? Data { get; set; }
        /// <summary>
        /// Defaults to true on a new instance, so it must be cleared explicitly.
        /// </summary>
        [SQLite.Column("ANIMALFEMEA")]
        public bool AnimalFemea { get; set; } = true;
        [SQLite.Column("LITROSLEITEDIA")]
        public decimal LitrosLeiteDia { get; set; }
        [SQLite.Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }
    }
}
