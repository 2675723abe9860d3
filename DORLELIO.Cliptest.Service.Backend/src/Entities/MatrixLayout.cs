/*
 * Maps SYS_OGC.MatrixLayouts, whose required Layout string carries no length limit, plus an
 * optional comment and creation time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("MatrixLayouts", Schema = "SYS_OGC")]
    public class MatrixLayout
    {
        [Key]
        public Guid Id { get; set; }

        [Required]
        public string Layout { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Inverse side of ViewConfiguration.MatrixLayout_Id: the view configurations that use this
        /// layout.
        /// </summary>
        public virtual ICollection<ViewConfiguration> ViewConfigurations { get; set; }

        public DateTime? CreateTime { get; set; }
    }
}
