/*
 * A pixel shader effect that loads a compiled shader from the assembly's resources and feeds it
 * the rendered element as sampler 0 and a Gradient float, default 1, as constant register 0.
 */
using System;
using System.Windows;
using System.Windows.Media.Effects;

namespace MelroRia.Presentation.Controls.ExtrasControl
{
	public class GrayOutEffect : ShaderEffect
	{
		public static readonly DependencyProperty InputProperty =
			ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(GrayOutEffect), 0);
		public static readonly DependencyProperty GradientProperty =
			DependencyProperty.Register("Gradient", typeof(float), typeof(GrayOutEffect),
			new UIPropertyMetadata(1.0f, PixelShaderConstantCallback(0)));
		public GrayOutEffect()
		{
			PixelShader = new PixelShader()
			{
				UriSource = new Uri("pack://application:,,,/MelroRia.Presentation;component/Controls/ExtrasControl/BlackAndWhite.ps",
				UriKind.Absolute)
			};
			// Pushes the starting values to the shader, because defaults are not sent until a
			// property changes.
			UpdateShaderValue(InputProperty);
			UpdateShaderValue(GradientProperty);
		}
	}
}
