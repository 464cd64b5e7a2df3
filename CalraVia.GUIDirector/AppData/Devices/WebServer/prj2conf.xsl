<?xml version="1.0" encoding="utf-8"?>
<!-- Project to the web server's configuration (conf.xml). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-8" indent="yes"/>
  <xsl:template match="/project">
    <conf device="{@type}">
      <name><xsl:value-of select="general/name"/></name>
      <mode><xsl:value-of select="general/mode"/></mode>
      <lang><xsl:value-of select="language/@language"/></lang>
    </conf>
  </xsl:template>
</xsl:stylesheet>
