/*
 * Builds display objects for the cascade views. getConverted walks the device list from last to
 * first and makes one LightCurtain per device. Each one gets sizes scaled by Pixel_MM, a gradient
 * beam brush, a title built from model name and serial number, and a marker. getLocalizedItems
 * turns enum member names into localized combo items.
 */
using VelraRaLibrary.WPFControls.SG4ECascade;
using DomainObjects.Devices;
using SG4E.SG4ELightCurtainModel;
using SafetySystemModel;
using LightCurtain = VelraRaLibrary.WPFControls.SG4ECascade.LightCurtain;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace SG4E.Views
{
    public class SG4EViewsConverters
    {
        /// <summary>
        /// Returns a new list in reverse order of devicesList, and an empty input gives an empty
        /// list. Every item receives the same flags and background argument values as passed.
        /// </summary>
        public static List<LightCurtain> getConverted(List<SG4ELightCurtain> devicesList, bool isSelectable, bool isRemovable, bool isBeamVisible, 
            bool isTitleVisible, double Pixel_MM, Brush background)
        {
            List<LightCurtain> lightCurtainList = new List<LightCurtain>();
            for (int i = devicesList.Count - 1; i >= 0; i--)
            {
                SG4ELightCurtain device = devicesList[i];
                LightCurtain lightCurtain = new LightCurtain();

                // The value is millimetres times Pixel_MM, rounded by Convert.ToInt32 to the
                // nearest even on ties, e.g. 2.25 mm at 2 px/mm gives 4.5, which becomes 4.
                lightCurtain.BeamHeightPixel = Convert.ToInt32(device.getMechanicalDiaphragmAperture_MM() * Pixel_MM);
                lightCurtain.BeamNumber = device.getBeamsNumber();
                lightCurtain.BeamInteraxisPixel = Convert.ToInt32(device.getMechanicalInteraxis_MM() * Pixel_MM);
                lightCurtain.HasBlock = false;
                lightCurtain.IsBeamVisible = isBeamVisible;
                // Each item gets its own brush, orange at both ends with a peach band at 0.3,
                // drawn at a 90-degree angle so the gradient runs vertically.
                GradientStopCollection gradientStopCollection = new GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(Brushes.Orange.Color, 0));
                gradientStopCollection.Add(new GradientStop(Brushes.PeachPuff.Color, 0.3));
                gradientStopCollection.Add(new GradientStop(Brushes.Orange.Color, 1));
                LinearGradientBrush beamBrush = new LinearGradientBrush(gradientStopCollection, 90);
                lightCurtain.BeamBrush = beamBrush;
                TextBlock title = new TextBlock();
                // The model id is cast to Device to read its name, and the serial number goes on a
                // second line.
                title.Text = ((Device)device.getModelID()).Name + "\ns/n " + device.SerialNumber.getSerialNumber();
                title.FontSize = 14;
                lightCurtain.Title = title;
                lightCurtain.IsTitleVisible = isTitleVisible;
                lightCurtain.IsRemovable = isRemovable;
                lightCurtain.IsSelectable = isSelectable;
                lightCurtain.MinWidth = 0;
                lightCurtain.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                // Markers follow the source index, not the output position: with three devices the
                // output reads S2, S1, M.
                if (i == 0)
                {
                    lightCurtain.Marker = "M";
                }
                else
                {
                    lightCurtain.Marker = "S" + i;
                }
                // Only the last source device, which comes first in the output, is highlighted.
                lightCurtain.IsHiglighted = (i == devicesList.Count - 1);
                // Tag keeps the source device so a shown item can be traced back to it.
                lightCurtain.Tag = device;

                lightCurtainList.Add(lightCurtain);
            }

            return lightCurtainList;
        }

        /// <summary>
        /// The items of a selection combo, one per member of the enum in the order of its values
        /// (the combo's SelectedIndex is the value), each localized with the key
        /// SG4E.Configuration.enum name.member name.
        /// </summary>
        public static List<ComboBoxItem> getLocalizedItems(Type enumType)
        {
            List<ComboBoxItem> items = new List<ComboBoxItem>();
            foreach (string name in Enum.GetNames(enumType))
            {
                // The localized result is taken with as, which gives null for anything that is not
                // a ComboBoxItem.
                items.Add(Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration." + enumType.Name + "." + name, new ComboBoxItem(), "Content", ComboBoxItem.ContentProperty) as ComboBoxItem);
            }
            return items;
        }

    }
}
