<?xml version="1.0" encoding="utf-8"?>
<!-- Turns a report (XHTML with ps-* sections and embedded ps-resource images) into a plain HTML page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:h="http://www.w3.org/1999/xhtml" exclude-result-prefixes="h">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:key name="resource" match="h:ps-resource" use="@file"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="//h:title"/></title>
      </head>
      <body>
        <xsl:choose>
          <xsl:when test="//h:body"><xsl:apply-templates select="//h:body/node()"/></xsl:when>
          <xsl:otherwise><xsl:apply-templates select="/*"/></xsl:otherwise>
        </xsl:choose>
      </body>
    </html>
  </xsl:template>
  <xsl:template match="h:ps-resource|h:ps-icon"/>
  <!-- the report menus' frames carry the plugins' HTML reports as text: written out as the HTML they are -->
  <xsl:template match="h:div[@id='ps/content/перечень_работ.содержание']/text()|Report/text()">
    <xsl:value-of select="." disable-output-escaping="yes"/>
  </xsl:template>
  <xsl:template match="h:img[@ps-link]">
    <xsl:variable name="image" select="key('resource', @ps-link)"/>
    <img src="data:image/{translate($image/@type, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')};base64,{normalize-space($image)}"/>
  </xsl:template>
  <xsl:template match="*">
    <xsl:element name="{local-name()}">
      <xsl:apply-templates select="@*[not(starts-with(name(), 'ps-'))]|node()"/>
    </xsl:element>
  </xsl:template>
  <xsl:template match="@*">
    <xsl:attribute name="{local-name()}"><xsl:value-of select="."/></xsl:attribute>
  </xsl:template>
</xsl:stylesheet>
