<?xml version="1.0" encoding="utf-8"?>
<!-- Part of the Windows Phone stand-in: writes the generated partial class of a XAML file, as the
     platform's build does: a field for each x:Name and InitializeComponent(). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text"/>
  <xsl:param name="path"/>
  <xsl:template name="last">
    <xsl:param name="s"/>
    <xsl:choose>
      <xsl:when test="contains($s, '.')"><xsl:call-template name="last"><xsl:with-param name="s" select="substring-after($s, '.')"/></xsl:call-template></xsl:when>
      <xsl:otherwise><xsl:value-of select="$s"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
  <xsl:template match="/*">
    <xsl:variable name="class"><xsl:call-template name="last"><xsl:with-param name="s" select="@x:Class"/></xsl:call-template></xsl:variable>
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace <xsl:value-of select="substring(@x:Class, 1, string-length(@x:Class) - string-length($class) - 1)"/>
{
    public partial class <xsl:value-of select="$class"/>
    {
<xsl:for-each select="//*[@x:Name]">        internal <xsl:value-of select="concat(local-name(), ' ', @x:Name)"/>;
</xsl:for-each>
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new System.Uri("/<xsl:value-of select="$path"/>", System.UriKind.Relative));
<xsl:for-each select="//*[@x:Name]">            this.<xsl:value-of select="@x:Name"/> = (<xsl:value-of select="local-name()"/>)this.FindName("<xsl:value-of select="@x:Name"/>");
</xsl:for-each>        }
    }
}
</xsl:template>
</xsl:stylesheet>
