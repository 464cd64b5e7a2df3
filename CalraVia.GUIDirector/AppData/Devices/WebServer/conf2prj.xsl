<?xml version="1.0" encoding="utf-8"?>
<!-- The web server's configuration (conf.xml) to a project. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-8" indent="yes"/>
  <xsl:template match="/conf">
    <project type="{@device}" version="2">
      <general>
        <name><xsl:value-of select="name"/></name>
        <mode><xsl:value-of select="mode"/></mode>
      </general>
      <language language="{lang}"/>
    </project>
  </xsl:template>
</xsl:stylesheet>
