using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

/// <summary>
/// Links a board to its image and matrix layout.
/// </summary>
public class ViewConfiguration
{
    public Guid Id { get; set; }

    public Guid BoardId { get; set; }

    public Guid? ImageId { get; set; }

    public Guid? MatrixLayoutId { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual Board Board { get; set; } = null!;

    public virtual Image? Image { get; set; }

    public virtual MatrixLayout? MatrixLayout { get; set; }
}
